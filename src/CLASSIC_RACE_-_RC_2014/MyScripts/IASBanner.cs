/*
 * Shows one ad image from GameManager once the ad set for this banner is ready. IsBackscreen
 * chooses the set and Id the slot, and a click collider is added at the same time. Re-enabling the
 * object reloads it, and a click logs the event and opens the stored URL.
 */
using UnityEngine;

public class IASBanner : MonoBehaviour
{
    public bool IsBackscreen;
    public int Id;

    private UITexture _texture;
    private string _url;

    private bool _loaded;

	private void Awake()
	{
        _texture = GetComponent<UITexture>();
	}

    private void OnEnable()
    {
        _loaded = false;
    }

	private void Update()
	{
        if (!_loaded)
        {
            if ((IsBackscreen && Singleton<GameManager>.Instance.BackscreenAdsReady) || 
                (!IsBackscreen && Singleton<GameManager>.Instance.MainAdsReady))
            {
                _texture.mainTexture = Singleton<GameManager>.Instance.GetAdTexture(IsBackscreen, Id, ref _url);
                NGUITools.AddWidgetCollider(gameObject);

                _loaded = true;
            }
        }
	}

    private void OnClick()
    {
        // The logged label drops the store-page prefix so that only the app id is recorded.
        GoogleAnalytics.Instance.LogEvent((IsBackscreen ? "PreClose IAS Clicks" : "IAS Clicks"), "Screen: " + Id + ", URL: " + _url.Replace("https://play.google.com/store/apps/details?id=", string.Empty));

        Application.OpenURL(_url); 
    }
}
