/*
 * Runs a timed drift challenge. It spawns the player car, counts down the level's time limit while
 * the race is on, and when time runs out compares the player's drift score with the level target
 * to show the win or game-over window. Both outcomes hand the car to the AI and disable this
 * component, so the end is handled only once.
 */
using Prime31.ZestKit;
using UnityEngine;

public class DriftManager : MonoBehaviour
{
    private float _timer;

	// Use this for initialization
	void Awake ()
	{

	    Instantiate(Singleton<GameManager>.Instance.PlayerCars[Singleton<GameManager>.Instance.PlayerCarIndex]);

        GameplayUI.Instance.DriftLabel.text = string.Format("0/{0}",GameTools.Level.DriftMax);
	}

    void Start()
    {
        // Remaining seconds, shown rounded in PlaceLabel each frame.
        _timer = GameTools.Level.TimeMax;
    }

	
	// Update is called once per frame
	void Update ()
	{
	    if (!Singleton<GameManager>.Instance.Race)
            return;
        _timer -= Time.deltaTime;
        GameplayUI.Instance.PlaceLabel.text = Mathf.RoundToInt(_timer) + "/" + GameTools.Level.TimeMax;
	    if (_timer <= 0)
	    {
	        if (PlayerCar.Instance._drift >= GameTools.Level.DriftMax)
	        {
	            GameplayUI.Instance.GameUi.SetActive(false);
	            GameplayUI.Instance.WinWindow.SetActive(true);

                AdMob_Manager.Instance.showInterstitial(false);
	            GameplayUI.Instance.First.SetActive(true);

                // Only finishing the highest unlocked level or a later one raises UnlockedLevel;
                // replaying an earlier level does not.
                if (GameTools.Level.Number >= UserData.UnlockedLevel)
                {
                    UserData.UnlockedLevel++;
                    GoogleAnalytics.Instance.LogScreen("Level " + GameTools.Level.Number + " Complete");
                }


	            PlayerCar.Instance.EnableAi();
                this.enabled = false;
	        }
	        else
	        {
                GameplayUI.Instance.GameUi.SetActive(false);
                GameplayUI.Instance.GameOverWindow.SetActive(true);
                AdMob_Manager.Instance.showInterstitial(false);

                PlayerCar.Instance.EnableAi();
                this.enabled = false;

	        }

	    }
	}
}
