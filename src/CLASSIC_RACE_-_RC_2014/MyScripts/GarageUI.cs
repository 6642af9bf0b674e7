/*
 * Handles the garage screen's buttons and moves the camera between the showroom view and the
 * close-up car view. ButtonClicks switches on the clicked NGUI button's name, sets
 * Garage.Instance.CamView and the matching button set, then restarts the CamView coroutine, which
 * reads that mode to pick its target pose. Left and Right forward to Garage.Scroll, and each color
 * button passes its own name to Garage.ChangeColor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageUI : MonoBehaviour
{
	/// <summary>
	/// The lerp parameter grows by CamSpeed per second, so a camera move lasts about 1/CamSpeed
	/// seconds.
	/// </summary>
	public float CamSpeed;

    public GameObject Parameters;
    public UILabel CarNameLabel;
    public UILabel LockedCarMessage;

    public UI2DSprite AccelerationSprite;
    public UI2DSprite SpeedSprite;
    public UI2DSprite HandlingSprite;


    /// <summary>
    /// Garage fills these per car, so the list must hold at least as many buttons as the car with
    /// the most colors.
    /// </summary>
    public List<UIButton> Colors;
	public GameObject ColorsParent;

	public GameObject BackFromCarView;
    public GameObject BackFromGarageView;
	public GameObject TheLock;

	public Transform GarageCam;

	public Transform DefPos;
	public Transform CarViewPos;

	public static GarageUI Instance;

	void Awake(){
		Instance = this;
	}

    /// <summary>
    /// Fill values are used as given and are expected to lie in 0 to 1.
    /// </summary>
    public void SetCarParameters (string carName, float acceleration, float topSpeed, float handling)
    {
        CarNameLabel.text = carName;
        AccelerationSprite.fillAmount = acceleration;
        SpeedSprite.fillAmount = topSpeed;
        HandlingSprite.fillAmount = handling;
    }

    public void ButtonClicks ()
	{
		switch (UIButton.current.name)
		{
		case "BackFromCarView": 
			{
				BackFromCarView.SetActive(false);
				BackFromGarageView.SetActive(true);
				ColorsParent.SetActive(true);
				Garage.Instance.CamView = GarageCamView.Default;
                Parameters.SetActive(true);
				// Stopping first keeps two camera coroutines from pulling toward different poses;
				// stopping by string works because the coroutine was started by name.
				StopCoroutine("CamView");
				StartCoroutine("CamView");
				break;
			}
			
		case "CarView": 
			{
                Parameters.SetActive(false);
                BackFromCarView.SetActive(true);
                BackFromGarageView.SetActive(false);
				ColorsParent.SetActive(false);
				Garage.Instance.CamView = GarageCamView.Car;
				StopCoroutine("CamView");
				StartCoroutine("CamView");
				break;
			}
		case "Left": 
			{
				Garage.Instance.Scroll(false);
				break;
			}
			
		case "Right": 
			{
				Garage.Instance.Scroll(true);
				break;
			}
		}
	}

	public void ColorButtons ()
	{
		Garage.Instance.ChangeColor(UIButton.current.name);
	}

	private IEnumerator CamView()
	{
		// t is both the step counter and the lerp fraction from the current pose, so motion starts
		// gently and lands on the target as t nears 1. The mode is read once at the start, which
		// is why callers restart the coroutine after changing it.
		var t = Time.deltaTime * CamSpeed;
		switch (Garage.Instance.CamView)
		{
		case GarageCamView.Default:
			while (t <= 1.0f)
			{
				GarageCam.transform.position = Vector3.Lerp(GarageCam.transform.position,DefPos.position,t);
				GarageCam.transform.rotation = Quaternion.Lerp(GarageCam.transform.rotation, DefPos.rotation, t);
				// Leaving the car view also eases the turntable back to the pose Garage captured
				// in Awake.
				Garage.Instance.transform.position = Vector3.Lerp(Garage.Instance.transform.position,Garage.Instance.Position,t);
				Garage.Instance.transform.rotation = Quaternion.Lerp(Garage.Instance.transform.rotation,Garage.Instance.Rotation,t);
				t += Time.deltaTime * CamSpeed;
				yield return null;
			}
			break;
		case GarageCamView.Car:
			while (t <= 1.0f)
			{
				GarageCam.transform.position = Vector3.Lerp(GarageCam.transform.position,CarViewPos.position,t);
				GarageCam.transform.rotation = Quaternion.Lerp(GarageCam.transform.rotation,CarViewPos.rotation,t);
				t += Time.deltaTime * CamSpeed;
				yield return null;
			}
			break;
		}
	}
}
