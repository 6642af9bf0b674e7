/*
 * Keeps the first awakened instance for each T across scene loads and destroys any later copy at
 * once.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static Singleton<T> _instance = null;
	
	/// <summary>
	/// Instance looks up the T component on the surviving object each time it is read.
	/// </summary>
	public static T Instance { get { return _instance.GetComponent<T>(); } }
	
	
	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		//Preserve between scenes
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
