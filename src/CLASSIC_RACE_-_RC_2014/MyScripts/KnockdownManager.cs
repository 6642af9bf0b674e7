/*
 * Runs a knockdown round: it spawns the chosen player car and six AI cars at random points on the
 * track splines, counts knocked cars against the level's target and counts down the level timer.
 * RemoveCar is called for each knock. It either ends the round as a win or, one second later,
 * destroys the knocked car and spawns a replacement. If the timer runs out, the game-over window
 * opens. Both endings hand the player car to AI and disable this component so Update stops.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KnockdownManager : MonoBehaviour
{
    public List<GameObject> AiCars;

    public int MaxcarsCount;
    public int Count;

    PathScript _paths;
    List<AICar> _cars;

    int maxIndex;

    public static KnockdownManager Instance;

    private float _timer;

    public List<GameObject> KnockedCars;

	void Awake()
    {
        Instance = this;

        Instantiate(Singleton<GameManager>.Instance.PlayerCars[Singleton<GameManager>.Instance.PlayerCarIndex]);

		_paths = GameObject.FindGameObjectWithTag ("Paths").GetComponent<PathScript> ();
        _cars = new List<AICar>();

        // The AI pool grows with progress: UnlockedLevel 7 gives 3, so AiCars 0 to 3 can spawn;
        // the cap of 8 means AiCars needs nine entries once it is reached.
        maxIndex = Mathf.Clamp(UserData.UnlockedLevel / 2, 0, 8);

        for (int i = 0; i < 6; i++)
        {
            var carIndex = Random.Range(0, maxIndex + 1);

            _cars.Add(((GameObject) Instantiate(AiCars[carIndex])).GetComponent<AICar>());
            // Integer Random.Range excludes the maximum, so cars spawn at path points 1 to 14 and
            // head for the point after it.
            var pathPointIndex = Random.Range(1, 15);

            // Cars 0 to 2 and 3 to 5 share splines 0 to 2, so Interfaces needs at least three
            // entries.
            _cars[i].TheSpline = _paths.Interfaces[i < 3 ? i : i - 3];
            _cars[i].GetComponent<CarAI> ().CurrentPathObject = pathPointIndex + 1;
            _cars[i].transform.position = _cars[i].TheSpline.path[pathPointIndex].position;
            _cars[i].transform.LookAt(_cars[i].TheSpline.path[pathPointIndex]);
            _cars[i].TopSpeed -= 10;
        }

        KnockedCars = new List<GameObject>();
	}

    void Start()
    {
        GameplayUI.Instance.DriftLabel.gameObject.SetActive(true);
        // Starts at the level's time limit; Update shows it as remaining/limit in PlaceLabel.
        _timer = GameTools.Level.TimeMax;
    }

	void Update ()
	{
        // The knock count is refreshed even before the race flag is set.
        GameplayUI.Instance.DriftLabel.text = Count + "/" + GameTools.Level.CarMax;

        if (!Singleton<GameManager>.Instance.Race)
        {
            return;
        }

	    _timer -= Time.deltaTime;
	    GameplayUI.Instance.PlaceLabel.text = Mathf.RoundToInt(_timer) + "/" + GameTools.Level.TimeMax;

	    if (_timer < 0)
	    {
            GameplayUI.Instance.GameUi.SetActive(false);
            GameplayUI.Instance.GameOverWindow.SetActive(true);

            AdMob_Manager.Instance.showInterstitial(false);

            PlayerCar.Instance.EnableAi();
            enabled = false;
	    }
	}

	public void RemoveCar (GameObject car)
	{
	    Count++;
	    if (Count >= GameTools.Level.CarMax)
	    {
            GameplayUI.Instance.GameUi.SetActive(false);
            GameplayUI.Instance.WinWindow.SetActive(true);
            
            AdMob_Manager.Instance.showInterstitial(false);
            
			GameplayUI.Instance.First.SetActive(true);

	        // Unlocks a level only when the player finishes the highest unlocked one, so replaying
	        // an earlier level does not advance progress.
	        if (GameTools.Level.Number >= UserData.UnlockedLevel)
	        {
	            UserData.UnlockedLevel++;
	            GoogleAnalytics.Instance.LogScreen("Level " + GameTools.Level.Number + " Complete");
	        }


	        PlayerCar.Instance.EnableAi();
	        enabled = false;
	        return;
	    }

	    StartCoroutine(Remove (car));
	}

	IEnumerator Remove(GameObject car)
    {
	    yield return new WaitForSeconds(1f);

        // i keeps the removed car's slot so its replacement uses a spline from that slot; if the
        // car is not in the list, i stays 0.
        int i = 0;
        for (int index = 0; index < _cars.Count; index++)
        {
            if (_cars[index].gameObject == car)
            {
                i = index;
                Destroy(_cars[index].gameObject);
                _cars.Remove(_cars[index]);
                break;
            }
        }

        var carIndex = Random.Range(0, maxIndex + 1);
        _cars.Add(((GameObject)Instantiate(AiCars[carIndex])).GetComponent<AICar>());

        var pathPointIndex = Random.Range(1, 15);

        _cars.Last().TheSpline = _paths.Interfaces[i < 3 ? i : i - 3];
        _cars.Last().GetComponent<CarAI>().CurrentPathObject = pathPointIndex + 1;
        _cars.Last().transform.position = _cars.Last().TheSpline.path[pathPointIndex].position;
        _cars.Last().transform.LookAt(_cars.Last().TheSpline.path[pathPointIndex]);
        _cars.Last().TopSpeed -= 10;
    }
}
