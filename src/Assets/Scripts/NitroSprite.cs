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
				Zalvavel.Instance.UseNitro();
			}
			else
			{
				Zalvavel.Instance.Brake();
			}
		}
		else
		{
			Zalvavel.Instance.DisableBrakeNitro();
		}
	}
}
