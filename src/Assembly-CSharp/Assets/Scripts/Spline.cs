/*
 * Keeps a list of path transforms, with gizmo colors and a spacing value.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Spline : MonoBehaviour
{
	public List< Transform > path ;
	public bool Add = false ;
	[HideInInspector] public int Current ;
	public Color RayColor = Color.white ;
	public Color SphereColor = Color.white ;
	public float Delta = 3.0f ;
	
	void Awake ()
	{
		// An empty list is also replaced, so path is never null after Awake.
		if ( path == null || path.Count == 0 )
		{
			path = new List<Transform> () ;
		}
	}
	
}
