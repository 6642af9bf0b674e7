/*
 * Sets up and ranks a classic lap race. Awake spawns three AI cars and the player car, gives each
 * AI car its own spline and start pose, and creates one Place per car at the same index as in
 * Cars. Each frame, Update advances a single shared waypoint counter per lap whenever any car on
 * that lap comes near it. CheckPlace then orders the cars by lap and by distance to their lap's
 * waypoint, and writes the player's position to the label.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Standing record for one car; its index in Places matches the car's index in Cars.
/// </summary>
[System.Serializable]
public class Place
{
    public int Position;
    public string Name;
    public int Lap;
    /// <summary>
    /// Squared distance to the lap's current waypoint, refreshed by CheckPlace.
    /// </summary>
    public float DistanceFromWaypoint;

    public Place(int position, string name, int lap)
    {
        Position = position;
        Name = name;
        Lap = lap;
        DistanceFromWaypoint = 0;
    }

    public Place()
    {
        
    }

    public override string ToString()
    {
        return "Name " + Name;
    }
}


/// <summary>
/// Progress along the shared waypoint track for one lap, counted from waypoint 0.
/// </summary>
[System.Serializable]
public class LapWayPoint
{
    public int Lap;
    public int WayPoint;

    public LapWayPoint(int lap, int waypoint)
    {
        Lap = lap;
        WayPoint = waypoint;
    }

    public LapWayPoint()
    {
    }

    public override string ToString()
    {
        return string.Format("Lap:-> {0} WayPoint:-> {1}", Lap, WayPoint);
    }
}

public class ClassicRaceManager : MonoBehaviour
{
    public List<GameObject> AiCars;
    public UILabel PlacesLabel;

    public int Lap = 1;

    public PathScript Paths;
    public Spline Waypoints;
    public List<Place> Places;
    
    public int CurrentWayPoint;
    public List<Car> Cars;
    public List<LapWayPoint> LapsWayPoints;
    private List<List<Place>> _splittedList;

    public static ClassicRaceManager Instance;
    void Awake()
    {
        Instance = this;
        Paths = GameObject.FindGameObjectWithTag("Paths").GetComponent<PathScript>();
        // The last spline in the set is the shared track used for progress, separate from the
        // per-car driving splines.
        Waypoints = Paths.Interfaces[Paths.Interfaces.Count - 1];

        Places = new List<Place>();
        LapsWayPoints = new List<LapWayPoint>();

        for (int i = 0; i < GameTools.Level.LapMax; i++)
        {
            LapsWayPoints.Add(new LapWayPoint(i+1,0));
        }


        // Example: UnlockedLevel 5 gives levelNo 2, so each AI car is picked from AiCars indices 0
        // to 2, because the integer Random.Range excludes its upper bound.
        var levelNo = Mathf.Clamp(UserData.UnlockedLevel / 2, 0, 8);
        for (int i = 0; i < 3; i++)
        {
            var car = Random.Range(0, levelNo+1);
            Instantiate(AiCars[car]);
        }

        Instantiate(Singleton<GameManager>.Instance.PlayerCars[Singleton<GameManager>.Instance.PlayerCarIndex]);
        Cars = FindObjectsOfType<Car>().ToList();
        // OrderBy on the bool puts the player car last and keeps the other cars in the order they
        // were found.
        Cars = Cars.OrderBy(car => car is PlayerCar).ToList();
        for (int i = 0; i < Cars.Count; i++)
        {
            Places.Add( new Place(1, Cars[i].name, 1));
            // The player car keeps its spawn pose and gets no spline.
            if(i== Cars.Count-1)
                continue;
            Cars[i].TheSpline = Paths.Interfaces[i];
            Cars[i].transform.position = Cars[i].TheSpline.path[0].position;
            Cars[i].transform.LookAt(Cars[i].TheSpline.path[1]);
        }

        AiCars.Clear();

    }

    void Update()
    {
        if (!Singleton<GameManager>.Instance.Race)
            return;

        for (int i = 0; i < Cars.Count; i++)
        {
            // A lap's waypoint advances when any car on that lap comes within Delta of it, and
            // stops at the last waypoint.
            var lapWayPoint = LapsWayPoints.Find(lw => lw.Lap == Places[i].Lap);
            if (lapWayPoint != null && lapWayPoint.WayPoint < Waypoints.path.Count - 1 &&
                Vector3.Distance(Waypoints.path[lapWayPoint.WayPoint].position, Cars[i].transform.position) < Waypoints.Delta)
                lapWayPoint.WayPoint++;
        }

        CheckPlace();
    }

    public void EnableCars()
    {
        foreach (var car in Cars)
        {
            // Cars stay kinematic until the start countdown ends.
            car.rigidbody.isKinematic = false;
        }
    }

    public void CheckPlace()
    {
        // Reads the fourth Place, which is the player's when three AI cars plus the player are
        // present.
        Lap = Places[3].Lap;
        var maxLap = Places[0].Lap;

        for (int i = 0; i < Places.Count; i++)
        {
            if (Places[i].Lap > maxLap)
            {
                maxLap = Places[i].Lap;
            }
        }

        _splittedList = new List<List<Place>>();

        // Groups the places from the highest lap down and drops laps with no cars.
        for (int i = maxLap; i >= 1; i--)
        {
            var list = Places.Where(item => item.Lap == i).ToList();
            if(list.Count>0)
                _splittedList.Add(list);
        }

        for (int j =0; j< _splittedList.Count; j++)
        {
            var lapWayPoint = LapsWayPoints.Find(lw => lw.Lap == _splittedList[j][0].Lap);
            for (int i = 0; i < _splittedList[j].Count; i++)
            {
                Place place = _splittedList[j][i];
                Vector3 waypointDelta = Waypoints.path[lapWayPoint.WayPoint].position - Cars[Places.IndexOf(place)].transform.position;
                place.DistanceFromWaypoint = waypointDelta.sqrMagnitude;
            }

            // Within a lap, being nearer to the waypoint means being further ahead.
            _splittedList[j] = _splittedList[j].OrderBy(p => p.DistanceFromWaypoint).ToList();
        }




        int position = 0;
        int carsAhead = 0;
        for (int i = 0; i < _splittedList.Count; i++)
        {
            for (int j = 0; j < _splittedList[i].Count; j++)
            {
                // Example: the groups [A] and [B, Player, C] give the player position 3.
                if (Cars[Places.IndexOf(_splittedList[i][j])].tag == "Player")
                {
                    position = carsAhead + 1;
                }
                carsAhead++;
            }
        }

        // The car total shown is fixed at 4.
        PlacesLabel.text = string.Format("{0}/{1}\nLap: {2}/{3}",position,4,Lap,GameTools.Level.LapMax);



    }
}
