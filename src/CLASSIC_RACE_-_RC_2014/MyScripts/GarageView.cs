/*
 * Toggles this object's collider: a mouse click on it enters the car view and disables the
 * collider, and DefView re-enables it.
 */
using System.Collections;
using UnityEngine;

public class GarageView : MonoBehaviour
{
    public GameObject BackButton;
	public Transform Cam;
	public Transform CarViewTransform;
	public Transform DefViewTransform;

	void OnMouseDown ()
	{
		CarView ();
	}
	
	IEnumerator ChangeTransform ()
	{
		yield return null;
	}

	void CarView ()
	{
		collider.enabled = false;
		StopCoroutine("ChangeTransform");
		StartCoroutine("ChangeTransform");
	}

	public void DefView ()
	{
		collider.enabled = true;
		StopCoroutine("ChangeTransform");
		StartCoroutine("ChangeTransform");
	}
}
