/*
 * Counts laps at the finish trigger and ends a classic race when the first car passes the level's
 * lap limit.
 */
using UnityEngine;

public class LapTrigger : MonoBehaviour
{
	void OnTriggerEnter (Collider triggerCollider)
	{
		// The entering collider's parent must hold a Car that is in ClassicRaceManager.Cars,
		// because its index there selects its Places entry.
		var car = triggerCollider.transform.parent.GetComponent<Car>();
		var carPlace = ClassicRaceManager.Instance.Places[ClassicRaceManager.Instance.Cars.IndexOf(car)];

		for (var i = 0; i < ClassicRaceManager.Instance.LapsWayPoints.Count; i++)
		{
			// A lap counts only when LapsWayPoints holds an entry for this car's current lap at
			// the track's last waypoint index.
			if (ClassicRaceManager.Instance.LapsWayPoints[i].Lap == carPlace.Lap && ClassicRaceManager.Instance.LapsWayPoints[i].WayPoint == ClassicRaceManager.Instance.Waypoints.path.Count - 1)
			{
			    carPlace.Lap++;

				// The first car past LapMax decides the result: an AI car means game over and the
				// player car means a win. The trigger then destroys itself, so no later car is
				// counted.
				if (carPlace.Lap > GameTools.Level.LapMax)
				{
					Destroy (gameObject);
                    AdMob_Manager.Instance.showInterstitial(false);

                    if (car is AICar)
                    {
						GameplayUI.Instance.GameOverWindow.SetActive (true);
						
						PlayerCar.Instance.EnableAi ();
                        GameplayUI.Instance.GameUi.SetActive(false);
						ClassicRaceManager.Instance.enabled = false;
						return;
                    }
                    else
                    {
						GameplayUI.Instance.WinWindow.SetActive (true);



                        if (GameTools.Level.Number >= UserData.UnlockedLevel)
                        {
                            UserData.UnlockedLevel++;
                            GoogleAnalytics.Instance.LogScreen("Level " + GameTools.Level.Number + " Complete");
                        }



						PlayerCar.Instance.EnableAi ();
                        GameplayUI.Instance.GameUi.SetActive(false);
						ClassicRaceManager.Instance.enabled = false;
                    }
                }
			}
		}
	}
}
