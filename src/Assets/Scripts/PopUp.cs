/*
 * Shows a titled message panel through a static instance set in Awake. Okay stores a tutorial-seen
 * flag for the selected level's mode in PlayerPrefs and then hides the panel.
 */
using UnityEngine;

public class PopUp : MonoBehaviour
{
    #region Variables


    public UILabel Title;

    public UILabel Message;

    public static PopUp Instance;

    #endregion

    #region Methods

    void Awake()
    {
        Instance = this;
    }

    public void Show(string title, string message)
    {
        Title.text = title;
        Message.text = message;
        gameObject.SetActive(true);
    }

    public void Okay()
    {
        // GameTools.Level must already be set, as MenuButtons does before showing the panel. Any
        // mode without a case here is closed without storing a flag.
        switch (GameTools.Level.Type)
        {
            case GameType.Classic:
                PlayerPrefs.SetInt(GameTools.ClassicTut, 1);
                break;
            case GameType.TimeTrial:
                PlayerPrefs.SetInt(GameTools.TimeTrialTut, 1);
                break;
            case GameType.Drift:
                PlayerPrefs.SetInt(GameTools.DriftTut, 1);
                break;
            case GameType.KnockDown:
                PlayerPrefs.SetInt(GameTools.KnockdownTut, 1);
                break;
        }

        gameObject.SetActive(false);
    }

    #endregion
}
