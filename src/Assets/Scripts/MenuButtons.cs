/*
 * Drives the level-select menu: the settings toggles, level choice, the garage view and the
 * car-start check. The toggles flip the stored UserData values and update the button sprites to
 * match. A level click stores the chosen level for the loading script. It also shows that mode's
 * tutorial popup until PopUp.Okay marks it as seen, then switches to the garage. "Start" runs the
 * loading script only if the garage's current car is unlocked by the levels reached so far. Both
 * handlers read UIButton.current, so they must be called from a button's click event.
 */
using System;
using UnityEngine;

/// <summary>
/// Pairs a button with its on and off sprites so a stored setting can be shown by swapping the
/// normal sprite.
/// </summary>
[Serializable]
public struct ImgButton
{
#region Variables

	public UIButton AButton;

	public Sprite On;

	public Sprite Off;

#endregion

	public void ChangeSprite(bool on)
	{
		AButton.normalSprite2D = on ? On : Off;
	}
}

public class MenuButtons : MonoBehaviour
{
#region Variables

	public ImgButton SoundButton;

	public ImgButton MusicButton;

	public ImgButton ControlButton;

	public GameObject GarageView;

	public GameObject SettingsUI;

	public GameObject LevelsUI;

#endregion

#region Methods


	private void Start()
	{
		
		// Applies the stored sound and music levels before the sprites are set, so the audio and
		// the buttons agree; a value of 1 means on.
		NGUITools.soundVolume = UserData.Sound;
		Garage.Instance.audio.volume = UserData.Music;

		MusicButton.ChangeSprite(UserData.Music == 1);
		SoundButton.ChangeSprite(UserData.Sound == 1);
		ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);

		Singleton<GameManager>.Instance.Race = false;
		PopUp.Instance.gameObject.SetActive (false);

        AdMob_Manager.Instance.loadBanner (AdmobAd.BannerAdType.BANNER, AdmobAd.AdLayout.TOP, true);
        AdMob_Manager.Instance.showInterstitial (false);

		GoogleAnalytics.Instance.LogScreen("Select Level");
	}

	public void LevelButtonsClick()
	{
		var lbtn = UIButton.current.GetComponent<LevelButton>();

		// Locked levels ignore the click, leaving the menu unchanged.
		if (UserData.UnlockedLevel < lbtn.Level.Number)
		{
			return;
		}

		GameTools.Level = lbtn.Level;

		// Each mode's tutorial flag stays unset until the popup's Okay stores 1, so the message
		// appears only until the player dismisses it once.
		switch (lbtn.Level.Type)
		{
			case GameType.Classic:
				if (PlayerPrefs.GetInt(GameTools.ClassicTut) != 1)
				{
					PopUp.Instance.Show("Classic Race", GameTools.ClassicMessage);
				}
				break;
			case GameType.TimeTrial:
				if (PlayerPrefs.GetInt(GameTools.TimeTrialTut) != 1)
				{
					PopUp.Instance.Show("Countdown", GameTools.TimeTrialMessage);
				}
				break;
			case GameType.Drift:
				if (PlayerPrefs.GetInt(GameTools.DriftTut) != 1)
				{
					PopUp.Instance.Show("Drift", GameTools.DriftModeMessage);
				}
				break;
			case GameType.KnockDown:
				if (PlayerPrefs.GetInt(GameTools.KnockdownTut) != 1)
				{
					PopUp.Instance.Show("Knockdown", GameTools.KnockdownMessage);
				}
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		// The garage opens even while the popup is shown, because the popup only overlays it.
		LevelsUI.SetActive(false);
		GarageView.SetActive(true);
		Garage.Instance.enabled = true;

		// The chosen scene name is only stored here; the actual loading begins when "Start"
		// activates the loading script.
		LoadingScript.LevelName = lbtn.LevelName;
	}


	public void MenuButtonsClicks()
	{
		// The case is picked by the clicked button's GameObject name, so renaming a button
		// silently disables its action.
		switch (UIButton.current.name)
		{
			case "Settings":
				LevelsUI.SetActive(false);
				SettingsUI.SetActive(true);
				MusicButton.ChangeSprite(UserData.Music == 1);
				SoundButton.ChangeSprite(UserData.Sound == 1);
				ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);
				GoogleAnalytics.Instance.LogScreen("Settings");
				break;
			case "Back":
				SettingsUI.SetActive(false);
				if (GarageView.activeSelf)
				{
					Garage.Instance.enabled = false;
					GarageView.SetActive(false);
				}
				LevelsUI.SetActive(true);
				break;
			case "Music":
				// Toggles between 0 and 1 and applies the new value straight to the garage music
				// volume.
				UserData.Music = UserData.Music == 1 ? 0 : 1;
				MusicButton.ChangeSprite(UserData.Music == 1);
				Garage.Instance.audio.volume = UserData.Music;
				break;
			case "Sound":
				UserData.Sound = UserData.Sound == 1 ? 0 : 1;
				SoundButton.ChangeSprite(UserData.Sound == 1);
				break;
			case "Control":
				UserData.Control = UserData.Control == ControlType.SteerControl ? ControlType.TiltControl : ControlType.SteerControl;
				ControlButton.ChangeSprite(UserData.Control == ControlType.TiltControl);
				break;
			case "Start":
				// Each unlocked level pair opens one more car: with UnlockedLevel 4, cars with
				// index up to 2 can start.
				if (Garage.Instance.CurrentIndex <= UserData.UnlockedLevel / 2)
				{
					GoogleAnalytics.Instance.LogScreen("Selected Car: " + Singleton<GameManager>.Instance.PlayerCarIndex);
					gameObject.SetActive(false);
					Singleton<LoadingScript>.Instance.gameObject.SetActive(true);
				
				}
				else
				{
					// The message reverses the rule: car index 3 asks for level 6.
					PopUp.Instance.Show("Locked", "This Car Is Locked. Unlock Level " + Garage.Instance.CurrentIndex*2 + " To Unlock It.");
				}
				break;
		}
	}

#endregion
}
