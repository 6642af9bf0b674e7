using UnityEngine;

/// <summary>
/// Set a Sterr Input, so the car can move on left and right of the screen instea of the tilt control.
/// </summary>
public class ArrowSteers : MonoBehaviour
{

    private float _delta;

    void Update()
    {
        // A held button moves SteerInput by 2 per second, so half a second adds 1.
        PlayerCar.Instance.SteerInput += _delta * Time.deltaTime;
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            //Check the button's name, so we know the direction
            switch (name)
            {
                case "Left":
                    _delta = -2;
                    break;
                case "Right":
                    _delta = 2;
                    break;
            }
        }
        else
        {
            _delta = 0;
            // Release zeroes the input too, so steering snaps back.
            PlayerCar.Instance.SteerInput = 0;
        }
    }
}
