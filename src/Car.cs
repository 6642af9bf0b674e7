using System;
using System.Collections.Generic;
using UnityEngine;

public class Car : MonoBehaviour
{
    public AnimationCurve EngineTorqueCurve;  //PS3 Old racing games curve, most of the cars in this kind of games still have this kind of curve simulation
    //The center of mass, this is another important part of the physics, because of this the car is stable and realistc

    public Transform CenterOfMass;

    //Main car mesh, it is separated for eas rotation
    public Transform Body;

    //Nitro speed, this is the speed of the car when using the nitro, this is used only for the player
    public float NitroSpeed;

    public List<Wheel> wheels;  //A list of the wheels, this is the safest way to set the colliders and the wheel meshes, you can use just ColliderA, and ColliderB in classical Racer/drift games, but this way is easier to manage
                                //A list gives optin for more than two wheel colliders per car

    public float DiffRatio;  //This acts in the final gear ration of the torque, this is important for the correct simulation, whit out it the car won't perform like it shoul
    public bool IsPlayer = false;   //Once the car behaviour is very different from the ai and the player, we change some little things


    //The thre type of wheel firction we will apply, with this estiun and drifting happens
    protected WheelFrictionCurve _sidewayFrictionCurve;
    protected WheelFrictionCurve _forwardFrictionCurve;
    protected WheelFrictionCurve _brakeFrictionCurve;
    protected WheelFrictionCurve _handbrakeFrictionCurveF;
    protected WheelFrictionCurve _handbrakeFrictionCurveR;

    //Vertical lean, this make the car look on the road, even umblaced when knock something
    protected float _verticalLean;

    //The horrizontal lean is when turning, this is the most realistic part of the car, it makes the car leans whe we are turning sharply
    protected float _horizontalLean;

    #region Inputs
    //These vars go direct to the engine and the wheel steer , so steering and power meen something here (This is just what will happen, an easy way to say it).

    //How the car goes foward and backward, or more specific how the engine will drive it
    [HideInInspector]
    public float TorqueInput;

    //How the car must steer, i an easy way, how the steering wheel is positionated
    [HideInInspector]
    public float SteerInput;

    #endregion

    public float RPM;  //Thw RPM represent the rotations per minute, his is a good value to update the engine and the velocity of the car.

    protected bool _canDrive;
    protected bool _canSteer;  //We cna only steer when the front wheels are touching the floor, so we apply this bool

    //Usfull variables to know what the car is doing, we only manage this valuse here
    public bool _braking;
    protected bool _nitro;

    public bool Steering;   //If the car is on a side turn

    //Protions of the car that we might need to cahnge, depending on the car abilities and the effects
    public GameObject BrakeLights;

    public ParticleSystem Sparkle;
    public GameObject SkidParticle;
    public GameObject NitroParticle;
    public GameObject WindParticle;

    //Set a rotationvalue since its runing forever , this variable mus be protected since only improves the wheel visual
    protected float _rotationValue;

    public float TurnCoef;  //Coeficiente used to determine the sidways frictions, it also helps to make the wheel streer nice and smooth

    protected bool OffRoad;  //All the wheels are on the offroad area, or jsut the triger wer trigered inside the designated area
    protected float OffRoadTimer; //How many seconds the car is umoved when off road  
    protected bool Turned; //Check if the car is turned back. (All the wheels are off road)
    protected bool DisableNitroEffect; //Disabe the boost and stop using it

    //Only set for Race Management
    [HideInInspector]
    public Transform ReseTransform;  //This atributes was set to use with the race manager, it is a aurgular point displayed at the circuit, so next time the car respawns he call this.
                                     //We determine this transform do be smaller than the circuit the allow the car to respaw in a safe location

    public Spline TheSpline;     //This is the most important interface with the race manager, this contains the way points of the circuit,
                                 //this is one of the ways that the AI knows where he's going

    //Car Parameters, this makes the car be the way,you want the drift: make less torque and more turn,
    //If you want a fast car: more torque and less turn.

    public float TopSpeed = 202;

    /// <summary>
    /// Torque, quick change in speed
    /// </summary>
    public float MaxTorque = 1000;//in nm

    /// <summary>
    /// The precision of the steer of the car, this just makes the ammount of turning
    /// </summary>
    public float minimumTurn = 12;

    public float maximumTurn = 30;

    /// <summary>
    /// Stiffness of the sideways friction of the wheels while the car is moving.
    /// </summary>
    public float SlipFactor = 1;

    public float ChassisVerticalLean = 3;

    public float ChassisHorizontalLean = 3;

    public float coefDrag = 0.33f;

    public float transmissionEfficiency = 0.75f;

    public float frontalArea = 1.9f;

    public float sideAreaMultiplier = 3.5f;

    public float coefRollingResistance = 0.01f;

    /// <summary>
    /// The diferences in this coef, is the agression of the engine breack, this limits the power that the engine dos to preven move
    /// This is just an simple break without display on the game's UI
    /// </summary>
    public float coefEngineBraking = 0.54f;

    /// <summary>
    /// The quick break the player can use, faster then the engine brake, and most complicated to drive.
    /// </summary>
    public float brakeTorque = 250;

    /// <summary>
    /// Our car gets a small range of nitro, this makes the player drive free for a few ammount of time.
    /// </summary>
    protected float Nitro = 0.1f;

	public float RayOffset = 0.3126209f; 

    #region Initialization

    /// <summary>
    /// Set values and init variables.
    /// </summary>
    protected void Awake()
    {
        SetupWheelFrictionCurves();
        // localPosition is used, so CenterOfMass must be a direct child of the car for the offset
        // to land where it sits.
        rigidbody.centerOfMass = CenterOfMass.localPosition;

        // Angular speed is capped at 2 rad/s, which also bounds the extra yaw torque from Chassis.
        rigidbody.maxAngularVelocity = 2f;
        // TurnCoef is computed once here, so later changes to minimumTurn or TopSpeed do not
        // update it. With defaults it is 12 / 202 ≈ 0.059.
        TurnCoef = minimumTurn / TopSpeed;
    }

    protected void Start()
    {
        // Any inspector value is overridden. NitroSpeed is always TopSpeed + 10, which is 212 with
        // the defaults.
        NitroSpeed = TopSpeed + 10;
        // The tank starts at 0.3, which at 0.1 per second gives 3 seconds of boost.
        Nitro = 0.3f;
    }
    #endregion

    protected void Update()
    {
        if (!Singleton<GameManager>.Instance.Race)
            return;

        //Update the offroad timer
        if (OffRoad)
        {
            OffRoadTimer += Time.deltaTime;
            // Five seconds with every wheel off the ground triggers a respawn.
            if (OffRoadTimer >= 5f)
            {
                Reset();
                OffRoad = false;
                OffRoadTimer = 0;
            }
        }
        else
            OffRoadTimer = 0;

        //Update the  Nitro every frame when , otherwise the nitro is been used
        if (!_nitro)
        {
            // Refill is 0.01 per second, so going from 0.3 to full takes 70 seconds.
            if (Nitro < 1)
                Nitro += Time.deltaTime * 0.01f;
        }

        //Depleting the nitro mechanics
        if (_nitro)
        {
            // A full tank drains in 10 seconds.
            Nitro -= Time.deltaTime * 0.1f;
            if (Nitro <= 0)
            {
                _nitro = false;
                DisableNitroEffect = true;
            }
        }
        // NitroParticle must be assigned even on cars that never use nitro.
        NitroParticle.SetActive(_nitro);
    }

    public void Reset()
    {
        rigidbody.velocity = Vector3.zero;

        if (ReseTransform)
        {
            // The car is placed two units behind the reset point, faces it with only yaw kept, and
            // is then lifted one unit.
            transform.position = ReseTransform.position - ReseTransform.forward * 2;
            transform.LookAt(ReseTransform);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y,0);
            transform.position += Vector3.up * 1;
        }
        else
        {
            //We find the closest way point, and reset to the position, with rotation to look the way we need to follow
            int closestPoint = GetNearestPoint();
            transform.position = TheSpline.path[closestPoint].position + Vector3.up;
            // At the last point it looks at path[0], so the circuit is treated as a closed loop.
            // The path must not be empty.
            transform.LookAt(closestPoint < TheSpline.path.Count - 1 ? TheSpline.path[closestPoint + 1] : TheSpline.path[0]);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        }
    }

    private void CheckOffRoad()
    {
        //The Off road check up works so if all the wheels are off road the player will be repositioned
        WheelHit wheelHit;
        int wheelWithoutContact = 0;
        foreach (var wheel in wheels)
        {
            if (!wheel.ACollider.GetGroundHit(out wheelHit))
                wheelWithoutContact++;
        }
        // The car counts as off road only when no wheel has contact, and an empty wheels list also
        // counts as off road.
        Turned = wheelWithoutContact == wheels.Count;
        OffRoad = Turned;  //If the car is turned he's off  road, this is done to make the car move quick back to the circuit
    }


    public int GetNearestPoint()
    {
        //We calculate the distance, and than return a point in the spline
        float distance = (new Vector3(TheSpline.path[0].position.x, transform.position.y, TheSpline.path[0].position.z) - transform.position).sqrMagnitude;

        // Distances use the car's own height, so only horizontal separation counts. Squared
        // lengths skip the square root.
        int nearestPoint = 0;

        foreach (Transform p in TheSpline.path)
        {
            float pointDistance = (new Vector3(p.position.x, transform.position.y, p.position.z) - transform.position).sqrMagnitude;
            // Strict less-than keeps the earlier point on ties.
            if (pointDistance < distance)
            {
                distance = pointDistance;
                // IndexOf returns the first index holding this transform.
                nearestPoint = TheSpline.path.IndexOf(p);
            }
        }

        return nearestPoint;
    }

    /// <summary>
    /// The mais code of the driveing has to be here, since is where the physics calculations happens.
    /// </summary>
    protected void FixedUpdate()
    {
        // While the race flag is off nothing here runs, and the colliders keep the torque and
        // steer values they were last given.
        if (!Singleton<GameManager>.Instance.Race)
            return;
        //check for values out of range every fixed update.

        //Calculate the relative velocity space of the car (this gonna make the forces and the new velocity vector).
        Vector3 relativeVelocity = transform.InverseTransformDirection(rigidbody.velocity);
        // Engine braking reads RPM from the first wheel only, so wheels must hold at least one
        // entry.
        RPM = wheels[0].ACollider.rpm;
        UpdateFriction(relativeVelocity);
        
        //We update everytime the friction, this changes the diference of rotations when turning
        //The engine force is applied to again the resistance forces, these better represents the conflict of torque versus velocity.

        ApplyResistanceForces(relativeVelocity);
        ApplyMotorTorque();
        ApplyBrakeTorque(relativeVelocity);
        // CalculateState runs after ApplyResistanceForces, so rolling resistance uses the previous
        // step's _canDrive while steering uses this step's.
        CalculateState();
        ApplySteering(_canSteer, relativeVelocity);

        // Wheel meshes, brake lights and lean effects only run for the player, and other cars skip
        // them.
        if (IsPlayer)
        {
            //Then we update the engine the and visual effects, there is no phisicas at this part, but this is really important to the game
            WheelAlign();

            //Enable the braking lights
            BrakeLights.SetActive(_braking);

            //Final visual Effect that makes the car go foward
            if (_canSteer && _canDrive)
            {
                //Chassi lean effect
                Chassis(relativeVelocity);
            }
        }

        //Finnaly set the velocity for the nitro, this is made in the end for change directly the velocity and override the braek and torque forces
        //NOA: DONT use other variable then ApplyForce, this causes the car to move verticaly and horizontaly too much
        if (_nitro)
        {
            // velocity.magnitude is in m/s, so NitroSpeed acts as a m/s limit. Nitro adds 20 m/s²
            // until it is reached.
            if (rigidbody.velocity.magnitude < NitroSpeed)
            {
                rigidbody.AddForce(transform.forward * (20), ForceMode.Acceleration);
            }
            
        }

        //Finnaly check the car off road positioning to reset the transform when needed
        CheckOffRoad();
    }

    #region Physics calcu

    //The braking aligns with the z forwards moving vector, so we only need to check 
    //their sign values, this determines it the car is just going forward and the input is negative
    //or  the oposite, this is faster than check more this gats by far the break torque limitation
    protected void ApplyBrakeTorque(Vector3 relVel)
    {
        //Not braking, but still have to figure that the brake force needs to be applied
        if (Mathf.Abs(relVel.z) < 0.01f)
            return;

        // Below 0.01 m/s nothing is written and each wheel keeps its last brake torque. Example:
        // full reverse input at 600 rpm gives 250 + 0.54 × 10 = 255.4.
        foreach (var wheel in wheels)
        {
            // Mathf.Sign returns 1 for zero, so zero input while rolling forward releases the
            // brakes, and zero input in reverse still applies engine braking.
            if (Mathf.Sign(TorqueInput) == Mathf.Sign(relVel.z))
            {
                wheel.ACollider.brakeTorque = 0;
            }
            else
            {
                //We brake based on the input and add some brake based on the current wheel turning rate.
                wheel.ACollider.brakeTorque = brakeTorque * Mathf.Abs(TorqueInput) + coefEngineBraking * (RPM / 60);
            }
        }
    }

    private void WheelAlign()
    {
        //We take the raycast of the transform of the collider and then set the position of the wheelscan, where could
        //be a meh, or a model of the wheel, this is used to check if the collider is grounded, because is,
        //if we use the collider natural position, we get stuck every time the car lands or have some weird floors
        //CHeck raycast offset, this might need to change on ohther cars
        RaycastHit hit;

        //We set wheel transform based on collider's hit info (we check if grounded, if not we set a default position )
        foreach (var wheel in wheels)
        {
			// The ray starts at the collider centre and reaches suspension plus radius, scaled by
			// the car's vertical scale.
			Vector3 topWheelPos = wheel.ACollider.transform.TransformPoint(wheel.ACollider.center);
            WheelHit wheelHit;
            //This gets the grounded info, if the collider was touching the floor
            wheel.ACollider.GetGroundHit(out wheelHit);

            //Raycast, this allow us to get clos to the asphalt without the car bouncing on it, since the suspension distance has little effect on the car physics.
            bool isGrounded = Physics.Raycast(topWheelPos, -wheel.ACollider.transform.up, out hit,
                (wheel.ACollider.suspensionDistance + wheel.ACollider.radius) * transform.localScale.y);

            // Grounded meshes sit 0.75 radius above the hit point, and airborne ones drop 0.75 of
            // the suspension from the centre.
            if (isGrounded)
            {
                //The wheel position is adjusted too much, so we gice a litle room from the raycast position
				wheel.WheelTransform.transform.position = hit.point + wheel.ACollider.transform.up * wheel.ACollider.radius * transform.localScale.y * 0.75f;
            }
            else
            {
                //Wheel isn't grounded, so we set the default position on the air instead
				wheel.WheelTransform.transform.position = topWheelPos -
						    wheel.ACollider.transform.up * wheel.ACollider.suspensionDistance * transform.localScale.y * 0.75f;
            }

            //Update the wheel mesh rotation
            _rotationValue += wheel.ACollider.rpm * 12f * Time.deltaTime;

            //Wheel rotation, if the wheel is a not optation wheel(Front wheel) we set the turn, otherwise we just set the wheel spin theta.
            if (wheel.Type == WheelType.Forward)
            {
                // _rotationValue is one field shared by all wheels across steps. Each wheel's rpm
                // is added before its own mesh is set, so later wheels include the spin of earlier
                // ones. In FixedUpdate Time.deltaTime is the fixed step, so 100 rpm over 0.02 s
                // adds 24 degrees.
                wheel.WheelTransform.transform.rotation = wheel.ACollider.transform.rotation * Quaternion.Euler(_rotationValue, wheel.ACollider.steerAngle, wheel.ACollider.transform.rotation.z);
            }
            else
            {
                wheel.WheelTransform.transform.rotation = wheel.ACollider.transform.rotation * Quaternion.Euler(_rotationValue, 0, wheel.ACollider.transform.rotation.z);
            }
        }
    }

    private float EvaluateSpeedToTurn(float speed)
    {
        //This algorithm aloows more turning on low speed driving, in high speed the turning will be minimal
        if (speed > TopSpeed * 0.5f)
            return minimumTurn;
        // With defaults the turn is 30 degrees at rest, 21 at 50.5 m/s, and 12 from 101 m/s up.
        float t = 1f - (speed / (TopSpeed * 0.5f));
        return minimumTurn + t * (maximumTurn - minimumTurn);
    }

    private void ApplyMotorTorque()
    {
        //Instead of the MaxRPM I'll use the Top speed, this makes more sense 
        //Is the max velocity already met?, if not then go for some engine
        if (rigidbody.velocity.magnitude < TopSpeed)
        {
            // Every wheel in the list is driven, whatever its Type. Full input gives 1000 Nm per
            // wheel with the default MaxTorque.
            foreach (var wheel in wheels)
            {
                wheel.ACollider.motorTorque = MaxTorque * TorqueInput;
            }
        }
        else
        {
            // At or above TopSpeed in m/s the drive is cut but nothing brakes, so the car coasts.
            foreach (var wheel in wheels)
            {
                wheel.ACollider.motorTorque = 0;
            }
        }
    }

    private void ApplyResistanceForces(Vector3 relVel)
    {
        //First we calculate the friction due the air resistance, this is positive, but we need negative to give a proper resultant velocity
        //Converiting the values on the looks, because these are better, we can conside the v^2 parte as the diferenca
        //between the teste on real scenarios and a little poin in the middle between the strenght parabola.
        Vector3 tempV;
        // -v|v| keeps each component's sign while growing with the square of speed.
        Vector3 speedRootVector = new Vector3(-relVel.x * Mathf.Abs(relVel.x), -relVel.y * Mathf.Abs(relVel.y),
            -relVel.z * Mathf.Abs(relVel.z));
        // The blend moves from linear to quadratic drag with forward speed. It is halfway at 50
        // mph and fully quadratic from 100 mph.
        tempV = Vector3.Lerp(-relVel, speedRootVector, Mathf.Clamp01(Mathf.Abs(GetCurrentMPH()) / 100));

        //Use the formula you can see on any physics school book, this give more realistic results

        //Friction calculation, I'm not sure to do with those constant values, with this is just working fine
        float freq = 1.2041f;
        // With the defaults drag is 0.5 × 0.33 × 1.9 × 1.2041 ≈ 0.377. Sideways and vertical use
        // 3.5 times that, about 1.32.
        float drag = 0.5f * coefDrag * frontalArea * freq;

        tempV.x *= drag * sideAreaMultiplier;
        tempV.z *= drag;
        tempV.y *= drag * sideAreaMultiplier;

        //Now, the rolling resitance of the tires, that makes the cars slow down when not accerating forward
        float normalForce = coefRollingResistance * 9.81f;
        // Rolling resistance is 0.01 × 9.81 = 0.0981 per unit of mass and opposes forward motion.
        // It is zeroed below 0.0981 m/s. Both forces here are impulses every fixed step, so their
        // effect grows with the physics rate.
        Vector3 tempResistForce = -Mathf.Sign(relVel.z) * transform.forward * (normalForce * rigidbody.mass);

        //Simply Torque visualization (this here i still not fully understannd using))
        //Just check theerfore is rolling, so the car too this force
        if (Mathf.Abs(relVel.z) < normalForce)
            tempResistForce *= 0;

        //There is an issue i still not figure out, but it adds more forces to the y axis
        rigidbody.AddForce(transform.TransformDirection(tempV), ForceMode.Impulse);

        //Check is the car canDrive if a wheel isn't grounded the car can't move forward
        if(_canDrive)
            rigidbody.AddForce(tempResistForce, ForceMode.Impulse);
    }

    private void ApplySteering(bool canSteer, Vector3 relativeVelocity)
    {
        // Angular drag grows with forward speed, reaching 4 at 20 m/s. It is set to zero while
        // input opposes motion.
        rigidbody.angularDrag = Mathf.Abs(relativeVelocity.z) / 5;

        //if we are breaking, don't apply this drag
        if (Mathf.Sign(TorqueInput) != Mathf.Sign(relativeVelocity.z))
            rigidbody.angularDrag = 0;

        //check the sign of the velocity, if it is different of the input torque, we have
        //a case where the car mush brake
        if (canSteer)
        {
            //We evaluate the max turn allowed at this speed and scale the input so we cannot
            //turn more than that at the current velocity

            float speed = rigidbody.velocity.magnitude;
            // Steering only updates when a front wheel is grounded. Otherwise steer angles keep
            // their last values.
            float turn = EvaluateSpeedToTurn(speed);
            // Tiny inputs are snapped to zero on the shared SteerInput field itself, not only for
            // this step.
            if (Mathf.Abs(SteerInput) < 0.01f) SteerInput = 0;
            //Apply turn to wheels
            foreach (var wheel in wheels)
            {
                //Only change the steering angle if the wheel is a steering wheel, if not
                if (wheel.Type == WheelType.Forward)
                {
                    wheel.ACollider.steerAngle = turn * SteerInput;
                }
                else
                {
                    // Non-front wheels are forced straight every step.
                    wheel.ACollider.steerAngle = 0;
                }
            }
        }
    }

    /// <summary>
    /// This is signed forward speed, so reversing gives a negative value. One m/s is 2.2369 mph.
    /// </summary>
    public float GetCurrentMPH()
    {
        //a good way to measure real acelaration in game (m/s2) by MPH same ass KM/H or KPH)
        return Vector3.Dot(rigidbody.velocity, transform.forward) * 2.2369363f;
    }

    private void UpdateFriction(Vector3 relVel)
    {
        //Without this little line, the car gies NANS when stopped
        if (Mathf.Abs(GetCurrentMPH()) < 1f)
            _sidewayFrictionCurve.stiffness = 20f; //this has to be the max value bfore slip really happens
        else
        {
            // The brake curve's stiffness is only set once moving, so until the first step above 1
            // mph it keeps its initial 1.
            _sidewayFrictionCurve.stiffness = SlipFactor;
            _brakeFrictionCurve.stiffness = SlipFactor;
        }

        //Apply Values to wheels, after two simple tests, the sidyways friction and the brake friction can be cancled at times, becareful to check more
        foreach (var wheel in wheels)
        {
            // WheelFrictionCurve is a struct, so stiffness changes only reach the colliders
            // through these assignments, repeated every step.
            wheel.ACollider.sidewaysFriction = _sidewayFrictionCurve;
            // Forward friction swaps to the brake curve whenever input opposes motion. Zero input
            // counts as positive.
            wheel.ACollider.forwardFriction = Mathf.Sign(TorqueInput) == Mathf.Sign(relVel.z) ? _forwardFrictionCurve : _brakeFrictionCurve;
        }
    }

    //This function setups coefficients of the friction of the wheels, it defines the car behaviour in general
    private void SetupWheelFrictionCurves()
    {

        //The is the sideways friction curve
        _sidewayFrictionCurve = new WheelFrictionCurve();
        _sidewayFrictionCurve.extremumSlip = 1;
        _sidewayFrictionCurve.extremumValue = 500;
        _sidewayFrictionCurve.asymptoteSlip = 2;
        _sidewayFrictionCurve.asymptoteValue = 250;
        _sidewayFrictionCurve.stiffness = 1;

        _handbrakeFrictionCurveR = new WheelFrictionCurve();
        _handbrakeFrictionCurveR.extremumSlip = 1;
        _handbrakeFrictionCurveR.extremumValue = 300;
        _handbrakeFrictionCurveR.asymptoteSlip = 2;
        _handbrakeFrictionCurveR.asymptoteValue = 150;
        _handbrakeFrictionCurveR.stiffness = 0;

        _handbrakeFrictionCurveF = new WheelFrictionCurve();
        _handbrakeFrictionCurveF.extremumSlip = 1;
        _handbrakeFrictionCurveF.extremumValue = 300;
        _handbrakeFrictionCurveF.asymptoteSlip = 2;
        _handbrakeFrictionCurveF.asymptoteValue = 150;
        _handbrakeFrictionCurveF.stiffness = 2;

        _forwardFrictionCurve = new WheelFrictionCurve();
        _forwardFrictionCurve.extremumSlip = 1;
        // Forward grip peaks at 12000 against 500 sideways, so the tyres hold far more along the
        // car than across it.
        _forwardFrictionCurve.extremumValue = 12000;
        _forwardFrictionCurve.asymptoteSlip = 2;
        _forwardFrictionCurve.asymptoteValue = 9000;
        _forwardFrictionCurve.stiffness = 1;

        _brakeFrictionCurve = new WheelFrictionCurve();
        _brakeFrictionCurve.extremumSlip = 1;
        _brakeFrictionCurve.extremumValue = 500;
        _brakeFrictionCurve.asymptoteSlip = 2;
        _brakeFrictionCurve.asymptoteValue = 250;
        _brakeFrictionCurve.stiffness = 1;
    }

    //Works out the driving state: the car can drive if any wheel is grounded and steer if a front wheel is grounded
    private void CalculateState()
    {
        // Both flags are cleared first, so an empty wheels list leaves the car unable to drive or
        // steer.
        _canDrive = false;
        _canSteer = false;

        foreach (var wheel in wheels)
        {
            if (wheel.ACollider.isGrounded)
            {
                _canDrive = true;

                if (wheel.Type == WheelType.Forward)
                {
                    _canSteer = true;
                }
            }
        }
    }
    #endregion

    #region VisualEffects

    //Lean of the car, the airlean if the front wheels are fetting up the ground, and horrisontal lean
    // if the car is turning
    //VerticalLean when the car stimulates the traction
    private void Chassis(Vector3 velocity)
    {
        //Simple visual effect, just to make the car look good
        _verticalLean = Mathf.Clamp(Mathf.Lerp(_verticalLean, rigidbody.angularVelocity.x * ChassisVerticalLean, Time.deltaTime * 5), -10f, 10f);
        // Leans ease in at Time.deltaTime × 5 per step, 0.1 at a 0.02 s step, and stay within ±10
        // degrees.
        _horizontalLean = Mathf.Clamp(Mathf.Lerp(_horizontalLean, rigidbody.angularVelocity.y * ChassisHorizontalLean, Time.deltaTime * 5), -10f, 10f);
        // Yaw torque scales with speed over TopSpeed, so full steer at 101 m/s gives 5000. It runs
        // only for the player when drive and steer are both available.
        rigidbody.AddRelativeTorque(Vector3.up * (velocity.magnitude / TopSpeed * SteerInput * 10000));

        //We rotate the car to comand like a tilt, a visual effect only, just to bring more life to the game
        Body.transform.localRotation = Quaternion.Euler(_verticalLean, Body.transform.localEulerAngles.y, _horizontalLean);
    }
    #endregion
}
