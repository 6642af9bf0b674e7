/*
 * Runs the garage showroom: it holds the display cars sorted by top speed, shows one at a time
 * with its color swatches in GarageUI, and turns the turntable from mouse or touch drags. In the
 * Car camera view, drags orbit the turntable with its pitch clamped to 0 to 85 degrees. In the
 * default view, a horizontal swipe of more than 50 pixels steps to the next or previous car
 * through Scroll. Scroll and ChangeCar keep CurrentIndex, the active car, the lock overlay and
 * GameManager.PlayerCarIndex in step. Awake reads GarageUI.Instance, so it relies on
 * GarageUI.Awake having run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Garage : MonoBehaviour
{
	public List<ViewCar> Cars;
	public float RotationSpeed;

	/// <summary>
	/// Position in the sorted Cars list; 0 is the slowest car.
	/// </summary>
	public int CurrentIndex;

	public GarageCamView CamView;

	/// <summary>
	/// Turntable pose captured in Awake; GarageUI's camera coroutine eases back to it when leaving
	/// the car view.
	/// </summary>
	[HideInInspector] public Vector3 Position;
	[HideInInspector] public Quaternion Rotation;

	/// <summary>
	/// Degrees per pixel, so a full-screen drag equals 180 degrees; on a 1080-pixel-wide screen
	/// that is about 0.167 degrees per pixel.
	/// </summary>
	private float _horizontalDelta;
	private float _verticalDelta;

	private Vector3 _mousePosition;
	private Vector3 _toEuler;

	bool _clicked;

	ViewCar _currentViewCar;

	public static Garage Instance;

	private void Awake()
	{
		Instance = this;
		_horizontalDelta = 180.0f / Screen.width;
		_verticalDelta = 180.0f / Screen.height;

		Position = transform.position;
		Rotation = transform.rotation;

		// After this sort, CurrentIndex and the unlock rule refer to positions ordered by
		// TopSpeed.
		Cars = Cars.OrderBy(car => car.TopSpeed).ToList();

		audio.volume = UserData.Music;

		// Shows the first car and fills one color button per color it offers; buttons past that
		// count are left as they are.
		Cars [0].gameObject.SetActive (true);
		for (int i = 0; i < Cars [0].Colors.Count; i++) {
			GarageUI.Instance.Colors [i].gameObject.SetActive (true);
			GarageUI.Instance.Colors [i].defaultColor = Cars[0].Colors[i].AColor;
			GarageUI.Instance.Colors[i].name = Cars[0].Colors[i].Name;
		}
		
		_currentViewCar = Cars [0];
	}

	private void OnEnable()
	{
		// Started by name so that OnDisable can stop it by the same name.
		StartCoroutine("Reset");
	}

	private void OnDisable()
	{
		StopCoroutine("Reset");
		// Turns LoopRotation back on, undoing the disable done at the start of Reset.
		GetComponent<LoopRotation> ().enabled = true;
	}

	private void Start()
	{
		_toEuler = transform.eulerAngles;
	}

	private void Update()
	{
		if (CamView == GarageCamView.Car)
		{
			if (Input.GetMouseButtonDown(0))
			{
				_mousePosition = Input.mousePosition;
				// Clamping to the screen keeps presses that start or move off-screen from
				// producing oversized deltas.
				_mousePosition.x = Mathf.Clamp(_mousePosition.x, 0, Screen.width);
				_mousePosition.y = Mathf.Clamp(_mousePosition.y, 0, Screen.height);
			}

			if (Input.GetMouseButton(0))
			{
				Vector3 newMousePos = Input.mousePosition;
				newMousePos.x = Mathf.Clamp(newMousePos.x, 0, Screen.width);
				newMousePos.y = Mathf.Clamp(newMousePos.y, 0, Screen.height);

				// The offset is measured from the press point and added to the current angle every
				// frame, so holding a drag keeps the turntable turning like a joystick. For
				// example, 120 px to the right on a 1080 px screen is 20 degrees, so the target
				// stays 20 degrees ahead of the current yaw.
				var toMousePosition = newMousePos - _mousePosition;
				toMousePosition.x *= _horizontalDelta;
				toMousePosition.y *= _verticalDelta;

				// Only the dominant axis updates in a frame, and offsets of 10 degrees or less are
				// ignored as a dead zone.
				if (Mathf.Abs(toMousePosition.x) > Mathf.Abs(toMousePosition.y))
				{
					_toEuler.y = transform.eulerAngles.y + (Mathf.Abs(toMousePosition.x) > 10 ? toMousePosition.x : 0);
				}
				else
				{
					_toEuler.x = transform.eulerAngles.x + (Mathf.Abs(toMousePosition.y) > 10 ? toMousePosition.y : 0);
				}
			}

			_toEuler.x = Mathf.Clamp(_toEuler.x, 0, 85);
			_toEuler.z = 0;

			// Each frame eases by a fraction RotationSpeed*deltaTime of the remaining rotation,
			// then roll is zeroed again so the blend cannot tilt the turntable.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(_toEuler), Time.deltaTime * RotationSpeed);
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
		}
		else
		{
			// Clears the orbit target, so on entering the car view the turntable eases toward zero
			// rotation until the next drag.
			_toEuler = Vector3.zero;

			if (Input.GetMouseButtonDown(0))
			{
				_clicked = true;
				_mousePosition = Input.mousePosition;
			}

			if (_clicked && Input.GetMouseButton(0))
			{
				var toMousePosition = Input.mousePosition - _mousePosition;

				if (Mathf.Abs(toMousePosition.x) > 50.0f)
				{
					// Clearing _clicked makes one press scroll at most once; a swipe to the right
					// (positive x) goes to the previous car.
					_clicked = false;

					if (toMousePosition.x > 0)
					{
						Scroll(false);
					}
					else
					{
						Scroll(true);
					}
				}			
			}
		}
	}
	
	/// <summary>
	/// Passing true steps to the next, faster car and false to the previous one; both stop at the
	/// ends of the list.
	/// </summary>
	public void Scroll (bool left)
	{
	    if (left)
	    {
	        if (CurrentIndex < Cars.Count - 1)
	        {
	            CurrentIndex += 1;

                // Car i unlocks at level 2i. With UnlockedLevel 5, 5/2 is 2, so only cars 0 to 2
                // become the player's pick; a locked car is shown but PlayerCarIndex keeps the
                // last unlocked choice.
                if (CurrentIndex <= UserData.UnlockedLevel / 2)
                {
                    Singleton<GameManager>.Instance.PlayerCarIndex = CurrentIndex;
                }

	            ChangeCar(CurrentIndex);
	        }
	    }
	    else
	    {
	        if (CurrentIndex > 0)
	        {
	            CurrentIndex -= 1;

                if (CurrentIndex <= UserData.UnlockedLevel / 2)
                {
                    Singleton<GameManager>.Instance.PlayerCarIndex = CurrentIndex;
                }

	            ChangeCar(CurrentIndex);
	        }
	    }
	}

	/// <summary>
	/// Eases the turntable to identity rotation over about a third of a second, with LoopRotation
	/// switched off so it does not compete with the blend.
	/// </summary>
	IEnumerator Reset ()
	{
		GetComponent<LoopRotation>().enabled = false;
		
		var param = Time.deltaTime * 3;
		while (param <= 1)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.identity,param);
			param +=  Time.deltaTime * 3;
			yield return null;
		}
	}

	/// <summary>
	/// Activates the car at index and deactivates all others, then hides the color buttons past
	/// that car's color count and fills the rest.
	/// </summary>
	public void ChangeCar (int index)
	{
		foreach (var viewCar in Cars)
		{
			if (Cars.IndexOf(viewCar) == index)
			{
				viewCar.gameObject.SetActive(true);
				_currentViewCar = viewCar;

				for (var i = viewCar.Colors.Count; i < GarageUI.Instance.Colors.Count; i++)
				{
					GarageUI.Instance.Colors [i].gameObject.SetActive(false);
				}

				for (int j = 0; j < viewCar.Colors.Count; j++)
				{
					GarageUI.Instance.Colors [j].gameObject.SetActive (true);
					GarageUI.Instance.Colors [j].defaultColor = viewCar.Colors[j].AColor;
					GarageUI.Instance.Colors[j].name = viewCar.Colors[j].Name;
				}

				// Uses the same level/2 rule as Scroll: CurrentIndex 3 shows "Need to unlock level
				// 6" and stays locked while UnlockedLevel is below 6.
				GarageUI.Instance.TheLock.SetActive(CurrentIndex > UserData.UnlockedLevel / 2);
				GarageUI.Instance.LockedCarMessage.text = "Need to unlock level " + (CurrentIndex * 2);
			}
			else
			{
				viewCar.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// ChangeCar renamed the color buttons to color names, so the clicked button's name is the
	/// lookup key here.
	/// </summary>
	public void ChangeColor (string ColorName)
	{
		_currentViewCar.BodyMaterial.mainTexture =
			_currentViewCar.Colors.Find(color => color.Name == ColorName).CarTexture;
	}

}
