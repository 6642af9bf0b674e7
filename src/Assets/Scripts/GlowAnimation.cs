/*
 * Lights each glow object in list order, one every Seconds. Once all are lit, it turns off the
 * first, waits once more, then turns off the rest one per frame and starts again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlowAnimation : MonoBehaviour
{

#region Variables

	public List<GameObject> Glows;

	public float Seconds = 0.15f;

#endregion

	private void Start()
	{
		StartCoroutine(Anim());
	}

	private IEnumerator Anim()
	{
		int iIndex = 0;
		while (true)
		{
			// With three glows, index 3 is reached after glows 0 to 2 are lit, which triggers the
			// reset.
			if (iIndex == Glows.Count)
			{
				Glows[0].SetActive(false);
				yield return new WaitForSeconds(Seconds);
				foreach (var glow in Glows)
				{
					glow.SetActive(false);
					yield return null;
				}

				iIndex = 0;
			}

			Glows[iIndex].SetActive(true);
			iIndex ++;
			yield return new WaitForSeconds(Seconds);
		}
	}
}
