/*
 * Adjusts a UI element to the screen's aspect ratio. Awake computes two shared factors: one
 * shrinks buttons on narrow screens, the other widens backgrounds on wide screens. The chosen
 * Execution event then applies this element's factor once. Buttons and backgrounds scale width and
 * x position; OnlyPosition moves the element without resizing it.
 */
using UnityEngine;

public class Scaler : MonoBehaviour 
{
	public enum SelfType
	{
		Button = 0,
		Background = 1,
	}

	public enum Execution
	{
		OnAwake,
		OnStart,
		OnUpdate,
		OnEnable,
	}

	public Execution Execute;
	
	public SelfType SType;
	
	public bool OnlyPosition;
	
	public static float ButtonScaleValue;

	public static float BackgroundScaleValue;

	void Awake()
	{
        GetScale();

        if (Execute == Execution.OnAwake)
        {
            Scale();
        }
	}

	void Start()
	{
		if(Execute == Execution.OnStart)
		{
			Scale();
		}
	}

	void OnEnable()
	{
		if(Execute == Execution.OnEnable)
		{
			Scale();
		}
	}

	void Update()
	{
		if(Execute == Execution.OnUpdate)
		{
			Scale();
		}
	}

	void Scale()
	{
		float scale = SType == SelfType.Button ? ButtonScaleValue : BackgroundScaleValue ;

		if(OnlyPosition)
		{
			transform.localPosition = new Vector3(transform.localPosition.x*scale, transform.localPosition.y, transform.localPosition.z);
		}
		else
		{
			transform.localScale = new Vector3(transform.localScale.x*scale, transform.localScale.y*scale, transform.localScale.z);
			transform.localPosition = new Vector3(transform.localPosition.x*scale, transform.localPosition.y, transform.localPosition.z);
		}
		// Disabling the component stops Update from repeating the multiplication every frame,
		// which would otherwise keep growing the element.
		this.enabled = false;
	}

	public void GetScale()
	{
		const float valuePortret = 1.6f;
		float value = (float)Screen.width/Screen.height;
		// The ratio 1.6 is the threshold. At 4:3 (1.333), buttons scale by 0.833 and backgrounds
		// stay at 1; at 16:9 (1.778), buttons stay at 1 and backgrounds scale by 1.111.
		ButtonScaleValue = value  > valuePortret ? 1 : value/valuePortret; 
		BackgroundScaleValue = value  < valuePortret ? 1 : value/valuePortret;

	}
}
