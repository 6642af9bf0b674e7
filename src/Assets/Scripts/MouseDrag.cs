/*
 * Turns pointer drags on a steering-wheel sprite into a wheel rotation and a steering input for
 * the player car. The first drag of a press records the start point and which side of the wheel it
 * began on. Releasing resets the wheel, the steering and both of these values.
 */
using UnityEngine;

public class MouseDrag : MonoBehaviour
{
#region Variables

	public Camera Cam;

	public float Applier;

	private float _coef;

	private float _direction = -10.0f;

	private Vector3 mousePos = Vector3.zero;

#endregion

#region Methods

	private void Start()
	{
		Applier = GetComponent<UI2DSprite>().height/30.0f;
		// Makes a drag over the full screen height equal 90 degrees.
		_coef = 90.0f/Screen.height;
	}

	private void OnDrag()
	{
		if (mousePos == Vector3.zero)
		{
			mousePos = Input.mousePosition;
		}

		var current = Input.mousePosition - mousePos;

		if(_direction == -10.0f)
		{
			// -10 marks that no side has been chosen yet; the sign flips so dragging upward turns
			// the wheel the same way on either side.
			_direction = -Mathf.Sign(Cam.WorldToScreenPoint(transform.position).x - mousePos.x);
		}

		transform.rotation = Quaternion.AngleAxis(Mathf.Clamp(_direction * current.y * _coef, -30.0f, 30.0f), Vector3.forward);

		// A drag of one third of the screen gives 30 degrees, which is steer 0.75. The sprite
		// stops at 30 degrees, but the steering keeps rising until it reaches 1.
		PlayerCar.Instance.SteerInput = Mathf.Clamp(-_direction * current.y * _coef * 0.025f, -1.0f, 1.0f);
	}

	private void OnPress(bool presssed)
	{
		if (presssed == false)
		{
			transform.rotation = Quaternion.identity;
			PlayerCar.Instance.SteerInput = 0.0f;
			_direction = -10.0f;
			mousePos = Vector3.zero;
		}
	}

#endregion
}
