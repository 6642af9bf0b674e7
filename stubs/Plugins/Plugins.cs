// Stand-ins for the ad and analytics plug-ins (AdMob, Google Analytics) and the blur image effect:
// they show no ads, send nothing and draw nothing; each call is logged.
using UnityEngine;

public static class AdmobAd
{
	public enum BannerAdType { BANNER }
	public enum AdLayout { TOP }
}

public class AdMob_Manager
{
	public static readonly AdMob_Manager Instance = new AdMob_Manager();

	public void loadBanner(AdmobAd.BannerAdType type, AdmobAd.AdLayout layout, bool hideOnLoad)
	{
		Debug.Log("AdMob: load banner " + type + " at " + layout);
	}

	public void showBanner(bool a, bool b) { Debug.Log("AdMob: show banner"); }
	public void hideBanner(bool a) { Debug.Log("AdMob: hide banner"); }
	public void showInterstitial(bool a) { Debug.Log("AdMob: show interstitial"); }
}

public class GoogleAnalytics
{
	public static readonly GoogleAnalytics Instance = new GoogleAnalytics();

	public void LogScreen(string screen) { Debug.Log("Analytics screen: " + screen); }
	public void LogEvent(string category, string action) { Debug.Log("Analytics event: " + category + ", " + action); }
}

public class BlurEffect : MonoBehaviour { }

// Only named in using lines of the game's scripts.
namespace Prime31.ZestKit { }
namespace UnityEngine.UI { }
