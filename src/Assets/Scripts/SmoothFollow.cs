/*
 * Places a camera behind and above a target each frame. Only the yaw is smoothed; height and
 * position snap to the target. When rotate is off, the camera looks at a point level with itself,
 * raised by angle_X. Afterwards a roll from the device's sideways tilt is added. With no target
 * assigned, Start falls back to the player car.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour 
{
    public Transform target;

	public float distance = 10.0f;
	public float height = 5.0f;

	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

    public bool rotate = false;

    public float angle_X = 0;

    public static SmoothFollow Instance;

	private float _heightFlag = -1.0f;

    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start ()
	{
	    if (!target)
	    {
	        target = PlayerCar.Instance.transform;
	    }
	}
	
	void LateUpdate ()
	{
		if (!target)
		{
			return;
		}

		_heightFlag *= -1.0f;

		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;

		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		// A larger rotationDamping closes more of the yaw gap each frame.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		// The height follows the target without lag, so heightDamping has no effect.
		currentHeight = wantedHeight;

		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

		transform.position = target.position;
		transform.position -= currentRotation * Vector3.forward * distance;
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

	    if (rotate == false)
	    {
            // Looking at a point at the camera's own height, raised by angle_X, keeps the view
            // level unless angle_X tilts it.
            transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z) + new Vector3(0, 1, 0) * angle_X);
	    }
	    else
	    {
            transform.LookAt(target);
	    }
		
		// Sideways tilt is clamped to ±1, so the roll is at most 10 degrees either way.
		transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + Mathf.Clamp((Input.acceleration.x), -1, 1) * 10);

	}
}
