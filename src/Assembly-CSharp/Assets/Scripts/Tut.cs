/*
 * Tutorial overlay, removed on load if already seen, otherwise hidden and recorded on click.
 */
using UnityEngine;

public class Tut : MonoBehaviour 
{
	void Awake ()
	{
		if ( UserData.TutorialShown )
		{
			Destroy ( this.gameObject ) ;
		}
	}

	void OnClick ()
	{
		UserData.TutorialShown = true ;
		this.gameObject.SetActive ( false ) ;
	}
}
