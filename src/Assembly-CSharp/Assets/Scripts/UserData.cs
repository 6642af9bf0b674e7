/*
 * Static store of player settings and progress, where each setter mirrors its value to
 * PlayerPrefs. Load must run first: it reads saved values, builds the five-entry car unlock list
 * and unlocks cars by level progress; the UnlockedLevel setter indexes that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserData
{
	static int					_unlockedLevel ;
	static int					_sound ;
	static int					_music ;
	static ControlType _control ;
	static List < bool > _unlockedCars ;
	static bool					_tutorialShown ;

	public static int UnlockedLevel
	{
		get
		{
			return _unlockedLevel ;
		}
		set
		{
			_unlockedLevel = value ;

			// One car per two levels: level 5 gives index 2, clamped to the list's range.
			int tValue = _unlockedLevel / 2 ;
			tValue = Mathf.Clamp ( tValue , 0 , UnlockedCars.Count - 1 ) ;
			if ( UnlockedCars [ tValue ] == false )
			{
				UnlockedCars [ tValue ] = true ;
			}
			PlayerPrefs.SetInt ( GameTools.UnlockedLevelSaveName , _unlockedLevel ) ;
		}
	}
	public static int Sound
	{
		get
		{
			return _sound ;
		}
		set
		{
			_sound = value ;
			NGUITools.soundVolume = value ;
			PlayerPrefs.SetInt ( GameTools.SoundSaveName , value ) ;
		}
	}
	public static int Music
	{
		get
		{
			return _music ;
		}
		set
		{
			_music = value ;
			PlayerPrefs.SetInt ( GameTools.MusicSaveName , value ) ;
		}
	}
	public static ControlType Control
	{
		get
		{
			return _control ;
		}
		set
		{
			_control = value ;
			PlayerPrefs.SetInt ( GameTools.ControlSaveName , ( value == ControlType.TiltControl ? 1 : 0 ) ) ;
		}
	}
	public static List < bool > UnlockedCars
	{
		get
		{
			return _unlockedCars ;
		}
		set
		{
			_unlockedCars = value ;
		}
	}
	public static bool TutorialShown
	{
		get
		{
			return _tutorialShown ;
		}			
		set
		{
			_tutorialShown = value ;
			PlayerPrefs.SetInt ( GameTools.TutorialShown , _tutorialShown ? 1 : 0 ) ;
		}
	}
	
	public static void Load () 
	{
		// Goes through the setter, so the flag is written straight back to PlayerPrefs.
		TutorialShown = PlayerPrefs.GetInt ( GameTools.TutorialShown ) == 1 ;

		UnlockedCars = new List < bool > () ;

		// Fields are set directly, skipping the setters' saves and car unlocking; level defaults
		// to 3, sound and music to 1.
		_unlockedLevel = PlayerPrefs.GetInt ( GameTools.UnlockedLevelSaveName , 3 ) ;
		
		_sound = PlayerPrefs.GetInt ( GameTools.SoundSaveName , 1 ) ;
		
		_music = PlayerPrefs.GetInt ( GameTools.MusicSaveName , 1 ) ;
		
		int tmp = PlayerPrefs.GetInt ( GameTools.ControlSaveName , 1 ) ;
		// A saved 1 means tilt, and with nothing saved the default 1 also picks tilt.
		_control = tmp == 1 ? ControlType.TiltControl : ControlType.SteerControl  ;
		
		NGUITools.soundVolume = _sound ;
		
		for ( int index = 0 ; index < 5 ; index ++ )
		{
			// Car 0 is always unlocked; the others read their saved flag, keyed by name plus
			// index.
			if ( index == 0 )
			{
				UnlockedCars.Add ( true ) ;
			}
			else
			{
				UnlockedCars.Add ( PlayerPrefs.GetInt ( GameTools.CarSaveName + index , 0 ) == 1 ) ;
			}
		}

		int i = UnlockedLevel / 2 ;
		// Clamped to at least 1, so car 1 unlocks even at level 0; the default level 3 also gives
		// 1.
		i = Mathf.Clamp ( i , 1 , UnlockedCars.Count - 1 ) ;
		for ( int j = 1 ; j <= i ; j ++)
		{
			UnlockedCars [ j ] = true ;
		}
	}

	/// <summary>
	/// Repeats Load's level-based unlocking, then flushes PlayerPrefs to disk.
	/// </summary>
	public static void CheckForUnlockedCar ( int index )
	{
		int i = UnlockedLevel / 2 ;
		i = Mathf.Clamp ( i , 1 , UnlockedCars.Count - 1 ) ;
		for ( int j = 1 ; j <= i ; j ++)
		{
			UnlockedCars [ j ] = true ;
		}
		
		PlayerPrefs.Save () ;
	}

	public static void Log ()
	{
		Debug.Log ( string.Format ( "Sound: {0} , Music: {1} , Control: {2}, Unlocked Level: {3}" , _sound , _music , _control , _unlockedLevel ) ) ;
	}
}
