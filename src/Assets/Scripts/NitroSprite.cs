/*
 * While held, the button fires nitro or brakes depending on the nitro flag; releasing it ends
 * both.
 */
using UnityEngine;

public class NitroSprite : MonoBehaviour
{
	public bool nitro = false;

	void OnPress (bool pressed)
	{
		if(pressed)
		{
			if(nitro)
			{
				PlayerCar.Instance.UseNitro();
			}
			else
			{
				PlayerCar.Instance.Brake();
			}
		}
		else
		{
			PlayerCar.Instance.DisableBrakeNitro();
		}
	}
}
