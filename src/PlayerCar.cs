using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerCar : Car
{
    public SoundEffects Sounds;      //Sounds effect of the current car

    public float _drift;
    private float _currentDrift;

    private bool _ai;

    private float _driftCoef;  //The drift coeficient, based on this the player gets the ammount of drift score

    //Used for the player progress timer
    private float _resetTimer;

    //We will use this static intaed of the singleton class
    public static PlayerCar Instance;

    #region RaceMannagerVars
    //All this vars are used by the raceMannager
    //It implement another interfaces, for compatibility issues only

    [HideInInspector]
    public bool WrongDirection;   //True if we are going the wrong way

    [HideInInspector]
    public float WrongDirectionTimer;  //We are going the wrong way for how many secounds

    public int CurrentPathObject;  //Current way point

    //Distance to the way point, this variable is used for find the next point.
    public float AiPointDistance;
    #endregion

    private void Awake()
    {
        // Each PlayerCar that wakes overwrites Instance. The last one to wake is the one Host and
        // the UI reach.
        Instance = this;
        //We call the base function to initialize the respective components
        base.Awake();

        //Based on the game type, we turn on the way points of the track
        if (GameTools.Level.Type == GameType.Drift)
        {
            GameplayUI.Instance.DriftLabel.gameObject.SetActive(true);
            // In Drift the drift label is shown and SlipFactor is raised to 1.5.
            SlipFactor = 1.5f;  //Overrite the original value, all the other parts of the script are using this one
        }
    }

    void Start()
    {
        //Initialize class variables
        //And call the Car.Start()
        base.Start();
        
        //Find the Spline componente, and get the first way point (this variable is used by other aspect of the race manager).
        TheSpline = PathScript.Instance.Interfaces[2];

        //Set a small varaiation in the drift coef, just for the player feel a little more special
        _driftCoef = Singleton<GameManager>.Instance.PlayerCarIndex < 3 ? 0.032f : Singleton<GameManager>.Instance.PlayerCarIndex * 0.011f;
        _driftCoef = Mathf.Clamp(_driftCoef, 0.03f, 0.06f);
    }

    void Update()
    {
        if (!Singleton<GameManager>.Instance.Race)
            return;

        //Change the pitch of the engine sound, the torque curve still acts the same, but looks a little more realistic
        if (audio.clip == Sounds.Main)
        {
            // At 20 with TopSpeed 40 the pitch is 0.5. Clips other than Main play at pitch 1.
            audio.pitch = rigidbody.velocity.magnitude / TopSpeed;
        }
        else
        {
            audio.pitch = 1;
        }

        //Check the user inputs associated to the brake and accelerate
        //If the car still needs an immediate response (like the spawn animation), we ignore the user control

        if (!_ai)
        {
            GetInput();
        }
        else
        {
            // In AI mode the car is held at full throttle and steered from the waypoints.
            TorqueInput = 1f;
            GetSteer();
        }

        //We stay on the base to update the wheels and do the visual lean at the input
        base.Update();
        // In AI mode the wrong-direction reset, the speed label and the touch controls are
        // skipped.
        if (_ai)
            return;
        //If we are going in a wrong direction for more then 3 secounds, we reset the player position
        if (WrongDirection)
        {
            WrongDirectionTimer += Time.deltaTime;
            // The timer only counts while WrongDirection is set. After 3 seconds the car is reset
            // and the timer cleared.
            if (WrongDirectionTimer >= 3)
            {
                Reset();
                WrongDirection = false;
                WrongDirectionTimer = 0;
                GameplayUI.Instance.WrongDirection.SetActive(false);
            }
        }

        //Update the player speed
        GameplayUI.Instance.SpeedLabel.text = Mathf.RoundToInt(rigidbody.velocity.magnitude * 10) + "  KM/H";

        //Get player input
        //This part of the script read the user input to brake and boost the car
        //We use the Mouse position to read the input, but the script works with the touch input, since that
        //Unity the touch just become a mouse click.

        if (!GameTools.Paused && UserData.Control == ControlType.TiltControl)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 pos = Input.mousePosition;
                // The top 35% of the screen is ignored. A press on the left half brakes, and one
                // on the right half starts nitro.
                if (pos.y < Screen.height * 0.65f) //Ignore the area of the screen where the control buttons
                {
                    //If the click is on the left part of the screen, we brake, otherwise we boost (if possible).
                    //This is the default behaviour of the game.
                    if (pos.x < Screen.width * 0.5f)
                        Brake();
                    else if (!_nitro && pos.x > Screen.width * 0.5f)
                        UseNitro();
                }
            }
            else
                DisableBrakeNitro();

            //Update the nitro state with the color of the nitro image in the game scene, this is part of
            //the UI and has no effect on the game.
            if (_nitro)
            {
				// The glow's alpha follows the nitro fill, so it fades as nitro runs out.
				var c = GameplayUI.Instance.NitroSprite.color;
                c.a = GameplayUI.Instance.NitroStateSprite.fillAmount;
                GameplayUI.Instance.NitroSprite.color = c;
            }
        }

        //We update the nitro UI, this is an image with a vertical fill.
        GameplayUI.Instance.NitroStateSprite.fillAmount = Nitro;

        //If the car's nitro ends, we check if this is true, in this case we disable the nitro and the brake effect (brake and nitro use the same sound effect and
        //particle systems too).
        if (DisableNitroEffect)
        {
            // The flag is cleared first, so the end of nitro is handled only once.
            DisableNitroEffect = false;
            DisableBrakeNitro();
        }
    }

    //This function: Disable the boost or the brake, based on what the car is doing.
    //We could use the bool flags, but this is a good approach too.
    public void DisableBrakeNitro()
    {
        // Stopping by name only ends coroutines started by name. Both this method and UseNitro
        // start it by name, so the newer camera move replaces the older one.
        StopCoroutine("NitroEffect");
        StartCoroutine("NitroEffect", false);
        GameplayUI.Instance.NitroSprite.gameObject.SetActive(false);
        _nitro = false;
        _braking = false;
        GameplayUI.Instance.BrakeSprite.SetActive(false);
    }

    private void FixedUpdate()
    {
        if (!Singleton<GameManager>.Instance.Race)
            return;

        //We call the Base function, that's the one doing the physics
        //The base.FixedUpdate() is used for the other drivers, so we don't have to duplicate the code.
        base.FixedUpdate();

        //We calculate the drift score
        if (!_ai && GameTools.Level.Type == GameType.Drift)
        {
            //Calculate the player drift
            Drifting();
        }

        //Use the enable property to show the reset button
        GameplayUI.Instance.ResetButton.SetActive(rigidbody.velocity.magnitude <= 1|| Turned);
    }

    public void Brake()
    {
		// GetInput turns this flag into TorqueInput -1.
		_braking = true;
        GameplayUI.Instance.BrakeSprite.SetActive(true);
    }

    public void UseNitro()
    {
        //Just active the nitro, and visual effects will appear on the next update
        if (!_nitro && Nitro>0.1f)
        {
            // Nitro starts only above 0.1, so a nearly empty tank does not flicker it on.
            _nitro = true;
            StopCoroutine("NitroEffect");
            StartCoroutine("NitroEffect", true);
            GameplayUI.Instance.NitroSprite.gameObject.SetActive(true);
        }
    }

    private void Drifting()
    {
        // Only slip above 2 counts. At slip 3, speed 20 and coefficient 0.032, each physics step
        // adds 1.92.
        WheelHit wheelHit;
        //Get the collision info of the first wheel, this will be enough 
        wheels[0].ACollider.GetGroundHit(out wheelHit);

        //We check the current drift of the player
        if (Mathf.Abs(wheelHit.sidewaysSlip) > 2) //This value is the lowest drift value, this way we don't count little variations in the sideways, just truly drifts.
        {
            //The rigidbody velocity can increase or decrease the drift velocity.
            _drift += Mathf.Abs(wheelHit.sidewaysSlip*rigidbody.velocity.magnitude*_driftCoef);
            GameplayUI.Instance.DriftLabel.text = Mathf.RoundToInt(_drift) + " /" + GameTools.Level.DriftMax;
        }
    }

    IEnumerator AddDrift()
    {
        yield return new WaitForSeconds(1f);
        _drift += _currentDrift;
        _currentDrift = 0;
        GameplayUI.Instance.DriftLabel.text = Mathf.RoundToInt(_drift) + "";
    }

    IEnumerator NitroEffect(bool enable)
    {
        SmoothFollow cam = Camera.main.GetComponent<SmoothFollow>();
        if (cam)
        {
            // 2.4 pulls the camera back during nitro, and 1.81 is its normal distance.
            float to = enable ? 2.4f : 1.81f;
            //Instead of a sudden change of the camera distance, we do a smooth animation, looks better, but have the same effect.
            float tParam = Time.deltaTime * 2;
            while (tParam <= 1)
            {
                cam.distance = Mathf.Lerp(cam.distance, to, tParam);
                tParam += Time.deltaTime * 2;
                yield return null;
            }
        }
    }

    public IEnumerator ForceBrake()
    {
        // The car brakes until it is down to 65% of its entry speed: entering at 30, it stops
        // braking at or below 19.5.
        float maxVelocity = rigidbody.velocity.magnitude * 0.65f;
        while (rigidbody.velocity.magnitude > maxVelocity)
        {
            //Set the brake to only back wheels, if not the car might swing, like is crushing into something.
            foreach (var wheel in wheels)
            {
                // Torque is set again every frame while the car is over the limit.
                if (wheel.Type == WheelType.Rear)
                    wheel.ACollider.brakeTorque = brakeTorque;
            }
            yield return null;
        }

        //Disable the brake when the car speed is 65% off the original one
        foreach (var wheel in wheels)
        {
            if (wheel.Type == WheelType.Rear)
                wheel.ACollider.brakeTorque = 0;
        }
    }

    #region Control

    //Read the user input
    private void GetInput()
    {
        TorqueInput = _braking ? -1 : 1;
        // In Drift the tilt is scaled by 1.5, otherwise by 0.9, and then clamped: a tilt of 0.8
        // gives 1 in Drift and 0.72 otherwise. Other controls leave SteerInput alone here.
        if (UserData.Control == ControlType.TiltControl)
        {
            //Get the touch only if the player is using the tilt control.
            SteerInput = Mathf.Clamp(Input.acceleration.x * (GameTools.Level.Type == GameType.Drift ? 1.5f : 0.9f), -1f, 1f);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        //In this mode, if the player hits the traffic cars, we remove them from the game
        if (GameTools.Level.Type == GameType.KnockDown)
        {
            // A knock needs more than 10 speed and a hit object tagged "Ai".
            if (rigidbody.velocity.magnitude > 10f && collision.gameObject.tag == "Ai")
            {
                //If we already knoked this car, ignoore it
                if (KnockdownManager.Instance.KnockedCars.Contains(collision.gameObject))
                    return;

                //Add to the knocked car list, and apply a force to move it. Since the car is movning we add a little boost to the collision.
                KnockdownManager.Instance.KnockedCars.Add(collision.gameObject);
                // The push direction is the contact point in the player's local space, scaled by
                // 300.
                collision.rigidbody.AddForce(transform.InverseTransformPoint(collision.contacts[0].point) * 300,ForceMode.Acceleration);
                // The car goes into KnockedCars before removal, so a second hit in the same
                // contact is ignored.
                KnockdownManager.Instance.RemoveCar(collision.gameObject);  //Remove the car, so the player does not hits it twice.
            }
        }
    }

    void OnTriggerEnter(Collider triggerCollider)
    {
        //Check the tag of the trigger that the player activated
        switch (triggerCollider.tag)
        {
            //Is the end of the time trial, we end the race imediatly
            case "TimeTrialEnd":
                {
                    TimeTrialManager.Instance.End = true;
                    // The trigger is disabled so the race end fires only once.
                    triggerCollider.enabled = false;
                }
                break;
             //Player is going off road, we have to reset the car so he doesn't move too far away for the track.
             case "OffRoad":
                {
					//We set the rigidbody to Kinematic, so the car doesn't bounce much
					rigidbody.isKinematic = true;
					// The car jumps to the nearest waypoint of its spline. It stays kinematic
					// during the jump so no bounce builds up.
					var points = TheSpline.path[0];
					var dist = Vector3.Distance(transform.position, points.position);
					var point = 0;
					for (var i = 1; i < TheSpline.path.Count; i++)
					{
						var newDist = Vector3.Distance(transform.position, TheSpline.path[i].position);
						if (newDist < dist)
						{
							dist = newDist;
							point = i;
						}
					}
					transform.position = TheSpline.path[point].position;
					// Only the heading is kept. Pitch and roll are zeroed so the car lands
					// upright.
					transform.eulerAngles = new Vector3(0, transform.eulerAngles.y,0);
					rigidbody.isKinematic = false;
                }
                break;
        }
        
    }
    #endregion

    #region RaceManager interface

    //Enable the AI mode, this make the Player pilot the car
    public void EnableAi()
    {
        //We disable the boost and brake if the player is using them
        DisableBrakeNitro();

        //When we start the Ai behaviour, we search for the closest way point.
        var cPoint = TheSpline.path.IndexOf(TheSpline.path.OrderBy(p => Vector3.Distance(transform.position, p.position)).FirstOrDefault());
        // The AI resumes from the nearest waypoint rather than the last stored one.
        CurrentPathObject = cPoint;
        _ai = true;

        //This variation is to make the car turn, because of this the drive is more easy.
        //This variation is only required during the race beginning, after this the track will
        //Be similar to tose cicuits
        maximumTurn = 32.5f;
    }

    //Get the steer based on the way point.
    void GetSteer()
    {
        //This is a little vector3 transformation, we get the position of the next point based on our car orientation
        Vector3 relativeVector = transform.InverseTransformPoint(TheSpline.path[CurrentPathObject].position);

        //We take the 3d vector relative to the 2d space
        float newSteer = relativeVector.x / relativeVector.magnitude;
        
        //If you increase this value (which is the Aipointdistance) the turn is done smoothly
        SteerInput = newSteer;

        // A waypoint is passed within AiPointDistance, which Scenes sets to 5. After the last
        // point the index wraps to 0.
        if (relativeVector.magnitude <= AiPointDistance)
        {
            //If we are about to reach the next way point, we increase the variable and check if we finish the track if true we set tt to 0.
            CurrentPathObject++;
            if (CurrentPathObject >= TheSpline.path.Count)
                CurrentPathObject = 0;
        }

        // The spline is told the current point so it matches the car.
        TheSpline.Current = CurrentPathObject;
    }
    #endregion

    #region AudioControl
    public void StartAudio()
    {
        audio.clip = Sounds.Start;
        audio.loop = true;
        audio.Play();
    }

    public IEnumerator HitAudio()
    {
        //We change to a different clipand ten callback the old to play when de first one finishes
        audio.Stop();
        // Pitch is reset so the hit sound plays at normal speed.
        audio.pitch = 1;
        audio.loop = false;
        audio.clip = Sounds.Hit;
        audio.Play();

        // After the hit clip's length (0.5 in Scenes) the looping engine sound returns.
        yield return new WaitForSeconds(Sounds.Hit.length);
        audio.Stop();
        audio.loop = true;
        audio.clip = Sounds.Main;
        audio.Play();
    }

    public void BeginEngineAudio()
    {
        audio.Stop();
        audio.clip = Sounds.Main;
        audio.Play();
    }

    //This only happens in drifting mode
    public IEnumerator DriftAudio()
    {
        audio.Stop();
        audio.loop = false;
        audio.clip = Sounds.Drift;
        audio.Play();

        yield return new WaitForSeconds(Sounds.Drift.length);
        audio.Stop();
        audio.clip = Sounds.Main;
        audio.loop = true;
        audio.Play();
    }
    #endregion

}
