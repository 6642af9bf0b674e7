/*
 * Loading screen: three seconds after activation, it loads LevelName asynchronously and
 * deactivates itself. It resets its timer so the next activation waits again.
 */
using System.Collections;
using UnityEngine;

public class LoadingScript : Singleton<LoadingScript>
{
    public static string LevelName = "Garage";

    float _timer;
    bool _loading;
    
    void Update ()
    {
        if (_loading)
            return;

        _timer += Time.deltaTime;

        if (_timer > 3)
        {
            _loading = true;

			StartCoroutine (LoadLevel ());
		}
    }

	IEnumerator LoadLevel ()
	{
        AsyncOperation loading = Application.LoadLevelAsync(LevelName);

        yield return loading;

        _timer = 0f;
        _loading = false;

        gameObject.SetActive(false);
	}
}
