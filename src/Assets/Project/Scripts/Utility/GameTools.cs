/*
 * Static shared data: the current Level, a pause flag, save keys and tutorial keys, mode
 * description texts, a field-of-view tween and two speed conversions.
 */
using System.Collections;
using Prime31.ZestKit;
using UnityEngine;

public class GameTools : MonoBehaviour
{
    #region Level Save Names
    public static string UnlockedLevelSaveName = "UnlockedLevel";
    public static string SoundSaveName = "GameSound";
    public static string MusicSaveName = "GameMusic";

    public static string ControlSaveName = "Control";
    public static string CarSaveName = "mashnamushna";

    /// <summary>
    /// Current level settings, read by the race managers and the AI.
    /// </summary>
    public static Level Level;
    public static bool Paused;

    public static string TutorialShown = "tutcuc";
    public static string TimeTrialTut = "tttut";
    public static string KnockdownTut = "kdtut";
    public static string DriftTut = "dt";
    public static string ClassicTut = "ct";

    public static string TimeTrialMessage = "In Countdown Mode You must reach the target in given time.";
    public static string KnockdownMessage = "In Knockdown Mode You must hit target cars in given time.";
    public static string DriftModeMessage = "In Drif Mode You must reach the target Drift points in given time.";
    public static string ClassicMessage = "In Classic Mode You must reach the Finish Line First.";

    #endregion

    public static IEnumerator ChangeFieldOfView(float value)
    {
        // Moves the main camera's field of view at 20 degrees per second and snaps to the target
        // once within 0.1; going from 60 to 80 takes about one second.
        while (Mathf.Abs(Camera.main.fieldOfView - value) > 0.1f)
        {
            Camera.main.fieldOfView = Mathf.MoveTowards(Camera.main.fieldOfView, value, Time.deltaTime * 20);
            yield return null;
        }
        Camera.main.fieldOfView = value;
    }


    public static float Convert_Miles_Per_Hour_To_Meters_Per_Second(float value)
    {
        // One mile per hour is 1609.344 m over 3600 s, which is 0.44704 m/s.
        return value * 0.44704f;
    }

    public static float Convert_Meters_Per_Second_To_Kilometers_Per_Hour(float value)
    {
        // 3600 s per hour divided by 1000 m per km gives 3.6.
        return value * 3.6f;
    }
}
