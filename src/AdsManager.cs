/*
 * Shows interstitial and rewarded video ads from Unity Ads and Chartboost. It alternates between
 * the two networks and falls back to the other one when the preferred network has nothing ready.
 * Only one instance is kept, reachable through the static Instance. A countdown that Update runs
 * down to zero limits how often interstitials appear, and each shown interstitial resets it to
 * delayBetweenAds. Rewarded videos skip that countdown, and their completion from either network
 * ends in Reward.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public Market market;

    [Space(5)]
    [Header("Show Options")]
    [Space(5)]
    public float delayBetweenAds;
    /// <summary>
    /// Network that ShowAds tries first. Each shown interstitial switches it to the other network,
    /// so shows alternate, for example Chartboost, then Unity Ads, then Chartboost.
    /// </summary>
    Ads curAdsId;
    /// <summary>
    /// Same alternation as curAdsId, kept separately for rewarded videos so the two kinds of ad do
    /// not affect each other's order.
    /// </summary>
    Ads curAdsV4VCId;
    /// <summary>
    /// Seconds left before ShowAds may show an interstitial. A value of 0 means an ad is allowed.
    /// </summary>
    float timeToShowAdsDelay;

    /// <summary>
    /// Placement id used for rewarded Unity Ads.
    /// </summary>
    string unityadsZoneV4VC = "rewardedVideo";
    /// <summary>
    /// Placement id used for plain Unity Ads interstitials.
    /// </summary>
    string unityadsDefaultZone = "video";


    public static AdsManager Instance { get; private set; }

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so the static Chartboost events do not
        // reach a disabled or destroyed manager.
        ChartboostSDK.Chartboost.didCompleteRewardedVideo += HandleChartboostdidCompleteRewardedVideo;
        ChartboostSDK.Chartboost.didDismissInterstitial += HandleChartboostdidDismissInterstitial;
        ChartboostSDK.Chartboost.didDismissRewardedVideo += HandleChartboostdidDismissRewardedVideo;
    }

    void OnDisable()
    {
        ChartboostSDK.Chartboost.didCompleteRewardedVideo -= HandleChartboostdidCompleteRewardedVideo;
        ChartboostSDK.Chartboost.didDismissInterstitial -= HandleChartboostdidDismissInterstitial;
        ChartboostSDK.Chartboost.didDismissRewardedVideo -= HandleChartboostdidDismissRewardedVideo;
    }

    void Awake()
    {
        // A later AdsManager removes its own GameObject at once, so only the first instance lives
        // on across scene loads.
        if (Instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;

    }

    // Use this for initialization
    void Start()
    {
        SetupUnityAds();
        SetupChartboost();
        // The countdown starts full, so no interstitial appears until delayBetweenAds seconds
        // after startup.
        timeToShowAdsDelay = delayBetweenAds;
    }

    void SetupUnityAds()
    {
        // Unity Ads is initialised only for the Play and AppStore markets. ShowUnity and
        // ShowUnityReward apply the same test, so other markets use Chartboost alone.
        if (MarketUsingUnityAds())
        {
            Advertisement.Initialize(Advertisement.gameId);
        }
    }

    void SetupChartboost()
    {
        // Prefetches one ad of each kind so that hasInterstitial and hasRewardedVideo can report
        // true later.
        ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
    }

    bool MarketUsingUnityAds()
    {
        if (market == Market.Play || market == Market.AppStore)
        {
            return true;
        }
        return false;
    }

    void Update()
    {
        // The countdown is clamped at zero. For example, 0.01 s left and a 0.016 s frame gives
        // -0.006, which is set to 0.
        if (timeToShowAdsDelay > 0)
        {
            timeToShowAdsDelay -= Time.deltaTime;
            if (timeToShowAdsDelay < 0)
            {
                timeToShowAdsDelay = 0;
            }
        }
    }

    public void ShowAds(Location loc)
    {
        // loc is not used, so every location goes through the same alternation and delay.
        ShowAds();
    }

    public void ShowAds()
    {
        // While the countdown runs, the call returns without logging anything.
        if (timeToShowAdsDelay > 0)
            return;
        switch (curAdsId)
        {
            case Ads.Chartboost:
                // Tries the preferred network, then the other one. If neither has an ad ready, the
                // call only logs.
                if (!ShowChartboost())
                    if (!ShowUnity())
                        Debug.Log("Fail");
                break;

            case Ads.UnityAds:
                if (!ShowUnity())
                    if (!ShowChartboost())
                        Debug.Log("Fail");
                break;
        }
    }

    bool ShowUnity()
    {
        if (MarketUsingUnityAds() && Advertisement.IsReady(unityadsDefaultZone))
        {
            Advertisement.Show(unityadsDefaultZone);
            // The delay restarts only when an ad was actually shown, so a failed attempt does not
            // block the next call.
            curAdsId = Ads.Chartboost;
            timeToShowAdsDelay = delayBetweenAds;
            return true;
        }
        return false;
    }

    bool ShowChartboost()
    {
        if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
        {
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
            curAdsId = Ads.UnityAds;
            timeToShowAdsDelay = delayBetweenAds;
            return true;
        }
        return false;
    }

    public void ShowMoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Calbetor+Games");
    }

    /// <summary>
    /// Returns whether a rewarded video started. The reward itself comes later through a callback.
    /// The || operator tries the second network only when the first had nothing ready.
    /// </summary>
    public bool ShowAdsReward()
    {
        bool result = false;

        switch (curAdsV4VCId)
        {
            case Ads.Chartboost:
                result = ShowChartboostReward() || ShowUnityReward();
                break;

            case Ads.UnityAds:
                result = ShowUnityReward() || ShowChartboostReward();
                break;
        }
        if (!result)
            Debug.Log("Fail");
        return result;
    }

    bool ShowUnityReward()
    {
        if (MarketUsingUnityAds() && Advertisement.IsReady(unityadsZoneV4VC))
        {
            ShowOptions options = new ShowOptions();
            // Unity Ads reports the outcome to HandleShowResult, and only a Finished result pays
            // out.
            options.resultCallback = HandleShowResult;

            Advertisement.Show(unityadsZoneV4VC, options);
            curAdsV4VCId = Ads.Chartboost;
            return true;
        }
        return false;
    }

    bool ShowChartboostReward()
    {
        if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
        {
            // Chartboost pays out through didCompleteRewardedVideo. The reward amount that the
            // event passes is ignored.
            ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
            curAdsV4VCId = Ads.UnityAds;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Coins are granted through the GarageControllerNew found in the scene, or else through the
    /// GarageController.
    /// </summary>
    void Reward()
    {
        GarageControllerNew garageController = GameObject.FindObjectOfType<GarageControllerNew>();
        if (garageController)
            garageController.Reward();
        else
            GameObject.FindObjectOfType<GarageController>().FreeCoinsReward();
    }

    void HandleChartboostdidCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
    {
        Reward();
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Skipped and Failed results grant nothing.
                Reward();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    void HandleChartboostdidDismissInterstitial(ChartboostSDK.CBLocation location)
    {
        // Caches a new ad after each dismissal, so the next hasInterstitial check can succeed.
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
    }

    void HandleChartboostdidDismissRewardedVideo(ChartboostSDK.CBLocation location)
    {
        ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
    }
}
