/*
 * Rotates a UI steering wheel by vertical drag and eases it back to level on release.
 */
using UnityEngine;
using System.Collections;

public class Steer : MonoBehaviour 
{
	public Camera	Cam ;
	Vector3			_mousePos;
	Vector3			_myPos ;
	public float	Coefficient = 360.0f / Screen.height ;

	void Awake ()
	{
		_myPos = Camera.main.WorldToScreenPoint ( transform.position ) ;
	}

	void OnDrag ()
	{
		Vector3 v = Input.mousePosition - _mousePos ;
		// Coefficient maps screen height to 360 degrees: on a 540-pixel screen, a 270-pixel upward
		// drag turns 180.
		float hAxis = v.y * Coefficient ;

		transform.rotation = Quaternion.AngleAxis ( hAxis , Vector3.forward ) ;
	}

	void OnClick ()
	{
		_mousePos = Input.mousePosition ;
		
		_mousePos.y = Mathf.Clamp ( _mousePos.y , 0 , Screen.height ) ;
		_mousePos.z = - 10 ;
	}

	void OnPress ( bool pressed )
	{
		if ( pressed )
		{
			OnClick () ;
		}
		if ( ! pressed )
		{
			PlayerCar.Instance.SteerInput = 0 ;
			// Stopping first keeps two resets from overlapping after quick presses.
			StopCoroutine ( "ResetRot" ) ;
			StartCoroutine ( "ResetRot" ) ;
		}
	}

	IEnumerator ResetRot () 
	{
		// tParam grows by three times frame time, so the easing lasts about a third of a second.
		float tParam = Time.deltaTime * 3 ;
		while ( tParam <= 1.0f )
		{
			transform.rotation = Quaternion.Lerp( transform.rotation , Quaternion.identity , tParam ) ;
			tParam += Time.deltaTime * 3 ;
			yield return null ;
		}
	}
}
