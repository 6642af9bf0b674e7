/*
 * Holds game-wide state and fetches ad banners. Start loads saved user data and starts two
 * coroutines that download JSON slot lists and their images. These fill BackscreenAds and MainAds,
 * and set the matching Ready flag only once a fetch completes. GetAdTexture then serves a texture
 * and its link from those lists. Race is the flag other scripts read before running their
 * per-frame logic, and Update opens a pause window when Escape is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31.ZestKit;
using SimpleJSON;
using System.Linq;


/// <summary>
/// Backscreen ad entry whose values are fixed at construction; the empty constructor leaves them
/// null.
/// </summary>
public class IasBackscreenBannerDetails
{
    public IasBackscreenBannerDetails(string adUrl, Texture adTexture, string slotId)
    {
        AdUrl = adUrl;
        AdTexture = adTexture;
        SlotId = slotId;
    }
    public IasBackscreenBannerDetails()
    {

    }

    public string AdUrl { get; private set; }
    public Texture AdTexture { get; private set; }
    public string SlotId { get; private set; }
};

/// <summary>
/// Main ad entry; SlotId is the group number that SplitList groups by.
/// </summary>
public class IasMainBannerDetails
{
    public IasMainBannerDetails(string adUrl, Texture adTexture, int slotId)
    {
        AdUrl = adUrl;
        AdTexture = adTexture;
        SlotId = slotId;
    }
    public IasMainBannerDetails()
    {

    }

    public string AdUrl { get; private set; }
    public Texture AdTexture { get; private set; }
    public int SlotId { get; private set; }
};
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Index of the fallback backscreen entry used by GetAdTexture.
    /// </summary>
    private const int BackscreenAdLimit = 3;
    private const string IasStaticAds = "http://ads.example/ad/31.json";
    public List<GameObject> PlayerCars;
    public int PlayerCarIndex;
    public string JsonUrl;
    public string BundleId;
    public string GameUrl;

    public GameObject PreCloseWindow;

    [HideInInspector]
    public int UnlockedLevel;
    [HideInInspector]
    public int LevelIndex;

    [HideInInspector]
    public bool BackscreenAdsReady;
    [HideInInspector]
    public bool MainAdsReady;
    [HideInInspector]
    public bool Preclose;
    [HideInInspector]
    public bool Race;

    

    /// <summary>
    /// Filled in download order by FetchBackscreenAds.
    /// </summary>
    public List<IasBackscreenBannerDetails> BackscreenAds ;
 
    /// <summary>
    /// Group k-1 holds the ads with SlotId k, as built by SplitList.
    /// </summary>
    public List<List<IasMainBannerDetails>> MainAds;


	// Use this for initialization
	void Start ()
	{
	    UserData.Load();
	    BackscreenAds = new List<IasBackscreenBannerDetails>();
	    MainAds = new List<List<IasMainBannerDetails>>();
        StartCoroutine(FetchBackscreenAds());
        StartCoroutine(FetchMainAds());
       
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    void Update()
    {
        // Preclose keeps repeated Escape presses from opening more windows, and a timeScale of 0
        // freezes the game behind the window.
        if (!Preclose && Input.GetKeyDown(KeyCode.Escape))
        {
            Instantiate(PreCloseWindow);
            Time.timeScale = 0;
            Preclose = true;
            GoogleAnalytics.Instance.LogEvent("Back Screen","Opened");
            AdMob_Manager.Instance.hideBanner(true);
        }
    }

    IEnumerator FetchBackscreenAds()
    {
        var jsonWWW = new WWW(IasStaticAds);

        yield return jsonWWW;

        // On a failed or empty download the coroutine stops and BackscreenAdsReady stays false.
        if (!string.IsNullOrEmpty(jsonWWW.error) || string.IsNullOrEmpty(jsonWWW.text))
        {
            jsonWWW.Dispose();
            yield break;
        }
        var rootNode = JSON.Parse(jsonWWW.text);
        foreach (JSONNode node in rootNode["slots"].AsArray)
        {
            string sloturl = node["adurl"];
            string slotimg = node["imgurl"];
            string slotid = node["slotid"];
            // Slots whose link contains this game's BundleId are skipped.
            if(sloturl.Contains(BundleId))
                continue;
            var imgWWW = new WWW(slotimg);
            // Images download one at a time, each waited on before the next one starts.
            yield return imgWWW;
            BackscreenAds.Add(new IasBackscreenBannerDetails(sloturl, imgWWW.texture, slotid));
            imgWWW.Dispose();
            yield return null;
        }

        jsonWWW.Dispose();
        BackscreenAdsReady = true;
    }

    IEnumerator FetchMainAds()
    {
        var jsonWWW = new WWW(JsonUrl);

        yield return jsonWWW;
        if (!string.IsNullOrEmpty(jsonWWW.error) || string.IsNullOrEmpty(jsonWWW.text))
        {
            jsonWWW.Dispose();
            yield break;
        }
        var rootNode = JSON.Parse(jsonWWW.text);
        // Slots are sorted before grouping, so each group keeps the sorted order.
        var sorted = SortJsonAscending(rootNode);
        jsonWWW.Dispose();
        List<IasMainBannerDetails> mainAdsContainer = new List<IasMainBannerDetails>();
        foreach (JSONNode node  in sorted)
        {
            var sloturl = node["adurl"];
            var slotimg = node["imgurl"];
            var slotid = node["slotid"];
            if(((string)sloturl).Contains(BundleId))
                continue;
            var imgWww = new WWW(slotimg);
            yield return imgWww;
            // The first character of slotid is the group number, so a slotid starting with 2 lands
            // in group 2; a non-digit would throw.
            mainAdsContainer.Add(new IasMainBannerDetails(sloturl,imgWww.texture,int.Parse(((string)slotid)[0].ToString())));
            imgWww.Dispose();
        }

        SplitList(mainAdsContainer, ref MainAds);

        MainAdsReady = true;

    }


    SimpleJSON.JSONArray SortJsonAscending(SimpleJSON.JSONNode rootNode)
    {
        // The sort key is the character at index 1 of the serialized slotid node. OrderBy is
        // stable, so equal keys keep their order. Each item is serialized and then parsed again
        // into a new array.
        var sorted = rootNode["slots"].AsArray.Cast<JSONNode>().Select(item => new KeyValuePair<int, string>(
                         int.Parse(item["slotid"].ToString()[1].ToString()),
                         item.ToString())
        )
                                    .OrderBy(sortedItem => sortedItem.Key);

        var sortedJsonNode = new JSONArray();

        foreach (var item in sorted)
        {
            sortedJsonNode.Add(JSON.Parse(item.Value));
        }
        return sortedJsonNode;
    }




    /// <summary>
    /// Appends one list per SlotId starting at 1 and stops at the first missing id; ids 1, 1, 2, 4
    /// give two groups and the 4 is dropped.
    /// </summary>
    public void SplitList(List<IasMainBannerDetails> mainList, ref List<List<IasMainBannerDetails>> splittedList)
    {
        

        int currentIndex = 1;
        while (true)
        {
            var list = mainList.Where(iasMainBannerDetailse => iasMainBannerDetailse.SlotId == currentIndex).ToList();
            if (list.Count > 0)
            {
                splittedList.Add(list);
                currentIndex++;
            }
            else
            {
                break;
            }
        }

    }


    /// <summary>
    /// Backscreen ids are 1-based, while main ids are 0-based group indexes; the url comes back
    /// through the ref argument. The lists are indexed directly, so the Ready flags must be set and
    /// the entries must exist.
    /// </summary>
    public Texture GetAdTexture(bool isBackScreen, int id, ref string url)
    {
        if (isBackScreen)
        {
            url = BackscreenAds[id - 1].AdUrl;
            if (url.Contains(BundleId))
            {
                url = BackscreenAds[BackscreenAdLimit].AdUrl;
                return BackscreenAds[BackscreenAdLimit].AdTexture;
            }
            return BackscreenAds[id - 1].AdTexture;
        }
        else
        {
            // Picks a random ad within the group.
            var randI = UnityEngine.Random.Range(0, MainAds[id].Count);
            url = MainAds[id][randI].AdUrl;
            return MainAds[id][randI].AdTexture;
        }
    }


}
