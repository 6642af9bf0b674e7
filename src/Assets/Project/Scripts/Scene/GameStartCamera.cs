/*
 * Plays the intro camera animation, which the player can skip with a click, then hands over to the
 * follow camera and runs a 3-2-1 countdown. After the countdown it releases the classic-race cars,
 * shows the tutorial, starts the engine audio and sets GameManager.Race, the flag that starts the
 * race scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class GameStartCamera : MonoBehaviour
{
    public AnimationClip Clip;

    private List<int> AnimatorTriggers;
    private Animator _animator;
    private LayerMask _layers;
    private bool _endAnim;
    private float _timer;


	void Start ()
	{

        GameplayUI.Instance.gameObject.SetActive(false);
	    _layers = camera.cullingMask;
        _animator = GetComponent<Animator>();
	    AnimatorTriggers = new List<int>();

        for (int i = 1; i < 6; i++)
        {
            // Trigger hashes for the names 1 to 5; only the first one is fired here.
            AnimatorTriggers.Add(Animator.StringToHash(i.ToString()));
        }
        _animator.SetTrigger(AnimatorTriggers[0]);
        StartCoroutine(Counter());


	}

    void Update()
    {
        // Elapsed time, which Counter compares with the clip length.
        _timer += Time.deltaTime;
    }

    IEnumerator Counter()
    {
        // Ends when the clip's length has passed or on a click.
        while (_timer < Clip.length)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _endAnim = true;
                break;
            }
            yield return null;
        }

        PlayerCar.Instance.StartAudio();

        _animator.enabled =false;
        SmoothFollow.Instance.enabled = true;
        GameplayUI.Instance.gameObject.SetActive(true);
        GameplayUI.Instance.TimerLabel.gameObject.SetActive(true);
        var count = 3;
        GameplayUI.Instance.TimerLabel.text = count + "";
        while (count >= 1)
        {
            GameplayUI.Instance.TimerLabel.text = count + "";
            // Uses scaled time, so the countdown pauses while timeScale is 0.
            yield return new WaitForSeconds(1);
            count--;
        }

        GameplayUI.Instance.TimerLabel.gameObject.SetActive(false);
        if (GameTools.Level.Type == GameType.Classic)
        {
            ClassicRaceManager.Instance.EnableCars();
        }
        GameplayUI.Instance.Tutorial.SetActive(true);
        PlayerCar.Instance.BeginEngineAudio();

        Singleton<GameManager>.Instance.Race = true;
        // Stops the timer accumulating in Update.
        this.enabled = false;
    }


    IEnumerator CheckInput()
    {
        while (true)
        {
            yield return null;
        }
    }
}
