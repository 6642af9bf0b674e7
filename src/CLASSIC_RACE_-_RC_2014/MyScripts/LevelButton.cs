/*
 * Sets the level's number from this object's name, parsed as an integer.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
	public Level Level;
	public string LevelName;

	void Start ()
	{
		Level.Number = System.Convert.ToInt32 (name);
	}
}
