/*
 * Drives an AI car along its spline. Each frame it steers toward the current path point plus an
 * avoidance offset, moves on to the next point when near, and resets the car after two seconds of
 * standing still. In FixedUpdate, every two seconds, five raycasts recompute that avoidance offset
 * and shave speed while it is nonzero. GetSteer reads the _avoidSteer value that FixedUpdate
 * writes, and nothing here runs until GameManager.Race is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31.ZestKit;
using System.Linq;

public class CarAI : MonoBehaviour
{
    /// <summary>
    /// Radius within which the current path point counts as reached and the index moves on.
    /// </summary>
    public float Distance;
    public float StuckTime;

    /// <summary>
    /// World-space offset added to the car position to give the origin of every sensor ray.
    /// </summary>
    public Vector3 OriginDelta;
    /// <summary>
    /// Sideways offset of the two forward-side rays from the centre ray.
    /// </summary>
    public float StraightSideSensorsDelta;
    public float SidewaySensorLength;
    public float ForwardSensorLength;
    public float ForwardSideSensorLength;
    public float AvoidSenstivity;

    public LayerMask ObstacleLayerMask;
    public LayerMask ColliderAndObstacle;
    private bool _hitRight;
    private bool _hitLeft;
    private bool _hitForwardRight;
    private bool _hitForwardLeft;

    public float _stuckTimer;
    private float _brakingTimer;
    public int CurrentPathObject;
    private AICar _car;
    private bool _dontSteer;
    /// <summary>
    /// Steering offset added to the path steer. It is recomputed only when FixedUpdate samples the
    /// sensors, so it stays in effect for about two seconds between samples.
    /// </summary>
    public float _avoidSteer;
    /// <summary>
    /// Time since the last sensor sample; Update advances it and FixedUpdate checks it.
    /// </summary>
    private float _rayTimer;

	// Use this for initialization
	void Start ()
	{
	    _car = GetComponent<AICar>();
	    // Full throttle from the start; Update applies it again whenever the car is moving.
	    _car.TorqueInput = 1;
        _car.TheSpline.Current=CurrentPathObject;
	}

	// Update is called once per frame
	void Update ()
	{
	    if (!Singleton<GameManager>.Instance.Race)
            return;

        GetSteer();
        // Counts the time spent under 0.2 units per second; once that passes two seconds, the
        // counter is zeroed and the car is reset.
        if (Mathf.Abs(rigidbody.velocity.magnitude) < 0.2f)
        {
            _stuckTimer += Time.deltaTime;
            if (_stuckTimer > 2)
            {
                _stuckTimer = 0;
                _car.Reset();
            }
        }
        else
        {
            _car.TorqueInput = 1;
            _dontSteer = false;
        }
	    _rayTimer += Time.deltaTime;
	}

    void FixedUpdate()
    {
        // In KnockDown mode the sensors are skipped entirely, so _avoidSteer keeps whatever value
        // it last had.
        if (!Singleton<GameManager>.Instance.Race || GameTools.Level.Type== GameType.KnockDown)
            return;

        if (_rayTimer < 2f)
            return;

        _rayTimer = 0f;
        // Side rays add half the sensitivity away from the side that was hit; forward-side rays
        // add a full step toward whichever side is free.
        _avoidSteer = 0;
        //right
        RaycastHit hit;
        if (Physics.Raycast(transform.position + OriginDelta, transform.right, out hit, SidewaySensorLength, ColliderAndObstacle))
        {
            _hitRight = true;
            _avoidSteer -= AvoidSenstivity * .5f;
        }
        else
        {
            _hitRight = false;
        }

        hit = new RaycastHit();
        if (Physics.Raycast(transform.position + OriginDelta, -transform.right, out hit, SidewaySensorLength, ColliderAndObstacle))
        {
            _hitLeft = true;
            _avoidSteer += AvoidSenstivity * .5f;
        }
        else
        {
            _hitLeft = false;
        }

        //forward right
        hit = new RaycastHit();
        // Example with sensitivity 1: the right side and forward-right rays both hit and the left
        // is free, giving -0.5 and then -1, for a total of -1.5.
        if (Physics.Raycast(transform.position + OriginDelta + transform.right * StraightSideSensorsDelta, transform.forward, out hit, ForwardSideSensorLength, ObstacleLayerMask))
        {
            _hitForwardRight = true;
            if (!_hitLeft)
                _avoidSteer -= AvoidSenstivity;
            else if (!_hitRight)
                _avoidSteer += AvoidSenstivity;

        }
        else
        {
            _hitForwardRight = false;
        }
        //forward left
        hit = new RaycastHit();
        if (Physics.Raycast(transform.position + OriginDelta - transform.right * StraightSideSensorsDelta, transform.forward, out hit, ForwardSideSensorLength, ObstacleLayerMask))
        {
            _hitForwardLeft = true;
            if (!_hitRight)
                _avoidSteer += AvoidSenstivity;
            else if (!_hitLeft)
                _avoidSteer -= AvoidSenstivity;
        }
        else
        {
            _hitForwardLeft = false;
        }

        hit = new RaycastHit();
        // The centre ray acts only when no other sensor changed the offset; if both sides are
        // blocked it leaves the offset at 0.
        if (Physics.Raycast(transform.position + OriginDelta, transform.forward, out hit, ForwardSensorLength, ObstacleLayerMask))
        {

            if (_avoidSteer == 0)
            {
                if (!_hitRight)
                    _avoidSteer += AvoidSenstivity;
                else if (!_hitLeft)
                    _avoidSteer -= AvoidSenstivity;
            }
        }
      
        if (_avoidSteer != 0)
        {
            // Removes 20% of the speed along the car's forward axis once per sample; for example,
            // 10 straight ahead becomes 8.
            rigidbody.velocity -= transform.forward * rigidbody.velocity.magnitude * .2f;
        }


    }

    private void GetSteer()
    {
        // Target position in the car's local space, so x is its sideways offset.
        Vector3 goodDir = transform.InverseTransformPoint(_car.TheSpline.path[CurrentPathObject].position);
        // x divided by distance is the sine of the angle to the target, from -1 to 1; a target at
        // local (3,0,4) gives 0.6 before the avoidance offset is added.
        float newSteer = (goodDir.x / goodDir.magnitude) + _avoidSteer;
        if (!_dontSteer)
            _car.SteerInput = newSteer;

        // Wraps to the first point after the last one and keeps the spline's Current index in
        // step.
        if (goodDir.magnitude <= Distance)
        {
            CurrentPathObject++;
            if (CurrentPathObject >= _car.TheSpline.path.Count)
                CurrentPathObject = 0;
            _car.TheSpline.Current = CurrentPathObject;
        }
    }
}
