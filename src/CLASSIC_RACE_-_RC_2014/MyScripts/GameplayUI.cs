/*
 * Drives the in-race HUD and its pause, win and game-over windows, sending NGUI button clicks
 * through one handler that switches on the clicked button's name. Start sets the control widgets
 * and audio volumes from UserData, and the handler later toggles those saved settings, the global
 * pause flag, Time.timeScale and the camera mode. Leaving the race (Menu, Play Again, Restart)
 * sets LoadingScript.LevelName, activates the loading object and disables this UI, so the scene
 * change itself happens in LoadingScript. Other scripts reach the labels and windows through the
 * static Instance set in Awake.
 */
using System.Collections;
using UnityEngine;

public class GameplayUI : MonoBehaviour
{
	public ImgButton MusicButton;
	public ImgButton SoundButton;
	public ImgButton ControlButton;

	public GameObject First;
	public GameObject Second;
	public GameObject Third;

	public GameObject PauseWindow;
	public GameObject GameUi;
	public GameObject WinWindow;
	public GameObject GameOverWindow;
	public GameObject BrakeSprite;
	public GameObject ResetButton;
	public GameObject WrongDirection;
	public GameObject SteerControl;
	public GameObject TouchControl;
	public GameObject Tutorial;

	public UILabel PlaceLabel;
	public UILabel SpeedLabel;
	public UILabel DriftLabel;

	public UI2DSprite NitroStateSprite;
	public UI2DSprite NitroSprite;

	/// <summary>
	/// Mount point for the alternate camera, found by the SecondCam tag in Start; the Camera case
	/// parents the main camera to it.
	/// </summary>
	private Transform CamSecond;
	/// <summary>
	/// 0 means the follow camera and 1 the camera mounted on CamSecond; it starts at 0, so the
	/// first Camera click switches to the mount.
	/// </summary>
	int _camFlag;

	public static GameplayUI Instance;

	private void Awake()
	{
		// Assigned in Awake rather than Start so that Start methods such as KnockdownManager.Start
		// find it already set.
		Instance = this;
	}

	private void Start ()
	{
		CamSecond = GameObject.FindGameObjectWithTag ("SecondCam").transform;

		// Shows the control root that matches the saved control type; the Control case repeats
		// this after toggling.
		SteerControl.SetActive (UserData.Control == ControlType.SteerControl);
		TouchControl.SetActive (UserData.Control == ControlType.TiltControl);

		Singleton<MainAudio>.Instance.Volume(UserData.Music);
		Singleton<MainAudio>.Instance.Play();


		// Engine audio volume takes the saved sound setting, which the Sound case keeps at 0 or 1.
		PlayerCar.Instance.audio.volume = UserData.Sound;
	}
	public void ButtonClicks ()
	{
		// Cases match the GameObject name of the button that fired, so renaming a button in the
		// scene stops its case from running; an unmatched name does nothing.
		switch (UIButton.current.name)
		{
            case "Pause": 
                {
                    PlayerCar.Instance.audio.Pause();

					GameTools.Paused = true;

					// A timeScale of 0 freezes physics and deltaTime-driven motion; Resume, Menu,
					// Play Again and Restart each set it back to 1.
					Time.timeScale = 0;
					PauseWindow.SetActive (true);
					GameUi.SetActive (false);

                    Camera.main.GetComponent<BlurEffect>().enabled = true;

					// Refreshes the toggle sprites from the saved settings each time the window
					// opens; a value of 1 means on.
					MusicButton.ChangeSprite (UserData.Music == 1);
					SoundButton.ChangeSprite (UserData.Sound == 1);
					ControlButton.ChangeSprite (UserData.Control == ControlType.TiltControl);
				} break;

		    case "Resume": 
                {
					GameTools.Paused = false;

					PlayerCar.Instance.audio.Play ();

					PauseWindow.SetActive (false);
					GameUi.SetActive (true);

					Time.timeScale = 1;

                    Camera.main.GetComponent<BlurEffect>().enabled = false;
				} break;

		    case "Menu": 
                {
					GameTools.Paused = false;

					Time.timeScale = 1;
					Singleton<MainAudio>.Instance.Stop ();
					PlayerCar.Instance.audio.Stop ();

					// Clears the race flag before loading so race code gated on it, such as
					// KnockdownManager.Update, stops counting down.
					Singleton<GameManager>.Instance.Race = false;
					LoadingScript.LevelName = "Garage";

					// The scene load runs in LoadingScript after its delay, while this UI disables
					// itself.
					Singleton<LoadingScript>.Instance.gameObject.SetActive(true);
					gameObject.SetActive (false);
				} break;

		    case "Camera": 
                {
                    // Flips between 0 and 1: the first click goes from 0 to 1 and mounts the
                    // camera, the second goes back to 0 and restores the follow camera.
                    _camFlag = _camFlag == 0 ? 1 : 0;

				    switch (_camFlag)
				    {
				        case 0:
				            Camera.main.GetComponent<SmoothFollow>().enabled = true;
				            // Unparenting lets SmoothFollow move the camera in world space again.
				            Camera.main.transform.parent = null;

				            break;

				        case 1:

				            Camera.main.GetComponent<SmoothFollow>().enabled = false;
				            Camera.main.transform.parent = CamSecond;
				            // Zeroing the local position and rotation snaps the camera exactly
				            // onto the mount's pose.
				            Camera.main.transform.localPosition = Vector3.zero;
				            Camera.main.transform.localRotation = Quaternion.identity;

				            break;
				    }
				} break;
							
			case "Rate": 
				{
					// The store page address is the GameManager base URL with the bundle id
					// appended.
					Application.OpenURL (Singleton<GameManager>.Instance.GameUrl + Singleton<GameManager>.Instance.BundleId);
				} break;

			case "Play Again": 
                {
					GameTools.Paused = false;

                    Time.timeScale = 1;
					Singleton<GameManager>.Instance.Race = false;
                    PlayerCar.Instance.audio.Stop();

					// Reloads the current scene by name through the loading screen.
					LoadingScript.LevelName = Application.loadedLevelName;

					Singleton<LoadingScript>.Instance.gameObject.SetActive(true);
					gameObject.SetActive(false);
				} break;

		    case "Music": 
                {
				    // Music and Sound are stored as 0 or 1 and used directly as volume, so this
				    // toggle means mute or full volume.
				    UserData.Music = UserData.Music == 1 ? 0 : 1;

				    MusicButton.ChangeSprite(UserData.Music == 1);

				    Singleton<MainAudio>.Instance.Volume(UserData.Music);
				} break;

		    case "Sound": 
                {
				    UserData.Sound = UserData.Sound == 1 ? 0 : 1;

				    SoundButton.ChangeSprite(UserData.Sound == 1);

					PlayerCar.Instance.audio.volume = UserData.Sound;
				} break;

		    case "Control": 
                {
                    // Switches between the two control types; any other stored value becomes
                    // SteerControl.
                    UserData.Control = UserData.Control == ControlType.SteerControl ? ControlType.TiltControl : ControlType.SteerControl;

                    ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);

					SteerControl.SetActive (UserData.Control == ControlType.SteerControl);
					TouchControl.SetActive (UserData.Control == ControlType.TiltControl);

					PlayerCar.Instance.TorqueInput = 1;
				} break;
			case "Reset":
				{
					PlayerCar.Instance.Reset ();
					// Hides the Reset button's parent object once the car has been reset.
					UIButton.current.transform.parent.gameObject.SetActive (false);
				} break;
			case "Restart":
				{
					GameTools.Paused = false;
					
					Time.timeScale = 1;
					Singleton<GameManager>.Instance.Race = false;
					PlayerCar.Instance.audio.Stop();
					
					// Same sequence as Play Again: clear the pause state, end the race and reload
					// the current scene.
					LoadingScript.LevelName = Application.loadedLevelName;
					
					Singleton<LoadingScript>.Instance.gameObject.SetActive(true);
					gameObject.SetActive(false);
				} break;
		}
	}

	IEnumerator ChangeCam (Transform to)
	{
		Transform camTransform = Camera.main.transform;

		var tParam = Time.deltaTime * 3;

		while (tParam <= 1.0f)
		{
			camTransform.position = Vector3.Lerp(camTransform.position, to.position, tParam);
			camTransform.rotation = Quaternion.Lerp(camTransform.rotation, to.rotation, tParam);
			tParam += Time.deltaTime * 3;

			yield return null;
		}
	}

	public UILabel TimerLabel;
}
