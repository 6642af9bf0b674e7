/*
 * Runs a time-trial round: spawns the chosen player car, then counts down the level's time limit
 * while a race is running. The round ends on timeout with game over, or with a win when End is
 * set. Both endings hide gameplay UI, show an interstitial, hand the car to AI and disable this
 * component so Update stops.
 */
using UnityEngine;

public class TimeTrialManager : MonoBehaviour 
{
	public static TimeTrialManager Instance;
	public bool End;
	float _timer;

	void Awake ()
	{
		Instance = this;

		Instantiate ( Singleton<GameManager>.Instance.PlayerCars [ Singleton<GameManager>.Instance.PlayerCarIndex ] ) ;
	}

	// Use this for initialization
	void Start () 
	{
		_timer = GameTools.Level.TimeMax ;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( ! Singleton<GameManager>.Instance.Race )
		{
			return ;
		}

		_timer -= Time.deltaTime ;

		GameplayUI.Instance.PlaceLabel.text = Mathf.RoundToInt ( _timer ) + "/" + GameTools.Level.TimeMax ;

		if ( _timer < 0 )
		{
			GameplayUI.Instance.GameUi.SetActive ( false ) ;

			GameplayUI.Instance.GameOverWindow.SetActive ( true ) ;

			AdMob_Manager.Instance.showInterstitial ( false ) ;

			PlayerCar.Instance.EnableAi () ;
			
			this.enabled = false ;
		}

		if ( End )
		{
			GameplayUI.Instance.WinWindow.SetActive ( true ) ;

			AdMob_Manager.Instance.showInterstitial ( false ) ;

			GameplayUI.Instance.First.SetActive ( true ) ;

			// Only finishing the highest unlocked level raises the unlock count, so replays don't
			// advance progress.
			if ( GameTools.Level.Number >= UserData.UnlockedLevel )
			{
				UserData.UnlockedLevel ++ ;
				GoogleAnalytics.Instance.LogScreen("Level " + GameTools.Level.Number + " Complete") ;
			}

			GameplayUI.Instance.GameUi.SetActive ( false ) ;

			PlayerCar.Instance.EnableAi () ;

			End = false ;

			this.enabled = false ;
		}
	}
}
