/*
 * Shared enums and serializable data: tween trigger and direction settings, control scheme, game
 * modes, garage camera views, per-level goals, wheel setup and car sound clips.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}

public enum ControlType
{
	/// <summary>
	/// UserData saves TiltControl as 1 and any other value as 0.
	/// </summary>
	TiltControl,
	SteerControl
};

public enum GameType
{
	Classic,
	TimeTrial,
	Drift,
	KnockDown
}

public enum GarageCamView
{
	Default,
	Car
}

[System.Serializable]
public struct Level
{
	/// <summary>
	/// Number is compared with UserData.UnlockedLevel to decide whether finishing the level unlocks
	/// the next; TimeMax is the time-trial countdown in seconds.
	/// </summary>
	public int Number ;
	public GameType	Type ;
	public float DriftMax ;
	public float TimeMax ;
	public int CarMax ;
	public int LapMax ;
}

public enum WheelType
{
	Forward ,
	Rear
}

[System.Serializable]
public struct Wheel
{ 
	public string							Name ;
	public WheelCollider				ACollider ;
	public Transform						WheelTransform ;
	public WheelType						Type ;
}

[System.Serializable]
public class SoundEffects
{
	public AudioClip Start ;
	public AudioClip Main ;
	public AudioClip Hit ;
	public AudioClip Drift ;
}
