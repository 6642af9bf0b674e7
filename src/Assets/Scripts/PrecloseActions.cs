/*
 * Handles the exit-confirmation dialog. Yes quits the app. No and Rate clear the preclose state,
 * bring the banner back, resume time unless the game is paused, and destroy the dialog's parent
 * object; Rate also opens the store page built from the URL and bundle id.
 */
using UnityEngine;

public class PrecloseActions : MonoBehaviour 
{
    public void ButtonClick()
    {
        switch(UIButton.current.name)
        {
            case "Yes":
                GoogleAnalytics.Instance.LogEvent("Back Screen", "Yes Clicks");
                Application.Quit();
                break;
            case "No":
                // Time only restarts when the game was not already paused, so closing the dialog
                // cannot unpause gameplay.
                if (GameTools.Paused == false)
                {
                    Time.timeScale = 1;
                }
                Singleton<GameManager>.Instance.Preclose = false;
                AdMob_Manager.Instance.showBanner(true, false);
                GoogleAnalytics.Instance.LogEvent("Back Screen", "No Clicks");
                // Destroying the parent removes the whole dialog and not just this button.
                Destroy(transform.parent.gameObject);
            	break;
            case "Rate":
                GoogleAnalytics.Instance.LogEvent("Back Screen", "Rate Clicks");
                Singleton<GameManager>.Instance.Preclose = false;
                AdMob_Manager.Instance.showBanner(true, false);
                Application.OpenURL(Singleton<GameManager>.Instance.GameUrl + Singleton<GameManager>.Instance.BundleId);
                if (GameTools.Paused == false)
                {
                    Time.timeScale = 1;
                }
                Destroy(transform.parent.gameObject);
            	break;
        }
    }
}
