/*
 * Describes a garage display car with its stats, body material and paint options, and sends its
 * name and stats to the garage UI whenever it is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarColor
{
	public string				Name ;
	public Texture				CarTexture ;
	public Color				AColor = new Color ( 0 , 0 , 0 , 1 ) ;
}

public class ViewCar : MonoBehaviour 
{
	public string				Name ;
	public float				Acceleration ;
	public float				TopSpeed ;
	public float				Handling ;
	public Material 			BodyMaterial ;
	public List < CarColor >	Colors ;

	void OnEnable ()
	{
		GarageUI.Instance.SetCarParameters ( Name , Acceleration , TopSpeed , Handling ) ;
	}
}
