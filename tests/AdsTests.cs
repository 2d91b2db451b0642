/*
 * Each test loads scenes through the Scene helpers, advances simulated time with Host.Run or
 * Host.Frame, calls AdsManager.Instance or sends UI events, and checks the ad lines that the
 * networks print to Host.Output. Timing checks use 10.1 s steps to get past the delay between
 * interstitials. The last test samples the lamp's two children on every frame.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The ad manager with its rotation and delay, the ad triggers, and the broken lamp.</summary>
public class AdsTests : Scene
{
    /// <summary>
    /// Re-reads Host.Output on each access and keeps only lines starting with either network's
    /// prefix, so OpenURL and Quit lines never count; each access returns a new list.
    /// </summary>
    static List<string> Ads
    {
        get { return Host.Output.Where(line => line.StartsWith("Chartboost") || line.StartsWith("Unity Ads")).ToList(); }
    }

    [Fact]
    public void OneManagerStaysAcrossScenes()
    {
        Load("MainMenu");
        AdsManager manager = AdsManager.Instance;
        Load("Garage");
        Load("MainMenu");
        Assert.Same(manager, AdsManager.Instance);
        // Loading MainMenu again must not leave a second active object carrying AdsManager.
        Assert.Single(Host.ActiveObjects, go => go.GetComponent<AdsManager>() != null);
    }

    [Fact]
    public void InterstitialsWaitForTheDelayAndRotate()
    {
        Load("MainMenu");
        AdsManager.Instance.ShowAds();
        // A call before the delay has passed prints nothing.
        Assert.Empty(Ads);
        Host.Run(10.1f);
        AdsManager.Instance.ShowAds();
        // The second call right after a shown ad is swallowed, because the wait starts again after
        // each ad.
        AdsManager.Instance.ShowAds();
        Assert.Equal(new[] { "Chartboost interstitial: Default" }, Ads);
        Host.Run(10.1f);
        AdsManager.Instance.ShowAds(Location.MissionEnd);
        // The next turn goes to the other network, which answers the MissionEnd location with a
        // video.
        Assert.Equal("Unity Ads: video", Ads.Last());
        Host.Run(10.1f);
        AdsManager.Instance.ShowAds();
        Assert.Equal("Chartboost interstitial: Default", Ads.Last());
        Host.Run(10.1f);
        UnityEngine.Advertisements.Advertisement.networkReady = false;
        AdsManager.Instance.ShowAds();
        Assert.Equal("Chartboost interstitial: Default", Ads.Last());
        // With the video network not ready, its turn falls back to an interstitial, so each of the
        // four calls made after a wait yields exactly one line.
        Assert.Equal(4, Ads.Count);
    }

    [Fact]
    public void UnityAdsServeOnlyThePlayAndAppStoreMarkets()
    {
        Load("MainMenu");
        AdsManager.Instance.market = Market.Google;
        Host.Run(10.1f);
        AdsManager.Instance.ShowAds();
        Host.Run(10.1f);
        AdsManager.Instance.ShowAds();
        // With market set to Google, both waits yield interstitials and no video line.
        Assert.Equal(new[] { "Chartboost interstitial: Default", "Chartboost interstitial: Default" }, Ads);
        AdsManager.Instance.ShowAdsReward();
        AdsManager.Instance.ShowAdsReward();
        // Rewarded calls right after an interstitial still print, so the interstitial delay does
        // not hold them back, and they also stay on the first network.
        Assert.Equal(4, Ads.Count(line => line.StartsWith("Chartboost")));
    }

    [Fact]
    public void RewardedVideosRotateAndPay()
    {
        Load("MainMenu");
        Send("OnBtnFreeCoinsOk");
        Send("OnBtnFreeCoinsOk");
        Send("OnBtnFreeCoinsOk");
        // Three presses alternate networks, starting with the first, and all three pay into the
        // Coins label.
        Assert.Equal(new[] { "Chartboost rewarded video: Default", "Unity Ads: rewardedVideo", "Chartboost rewarded video: Default" }, Ads);
        Assert.Equal("1500", Text("Coins"));
    }

    [Fact]
    public void LoadingAsksForAnAdAtStart()
    {
        Load("Loading");
        Assert.Empty(Ads);
        Load("MainMenu");
        Host.Run(10.1f);
        Load("Loading");
        // Loading before the menu has run and before the delay shows nothing; after the menu and
        // 10.1 s, Loading asks for one interstitial as it starts.
        Assert.Equal(new[] { "Chartboost interstitial: Default" }, Ads);
    }

    [Fact]
    public void PeriodicAdsAskEveryPeriodOrAtOnce()
    {
        Load("MainMenu");
        Host.Run(14.8f);
        Assert.Empty(Ads);
        Host.Run(0.4f);
        // 14.8 s gives no ad and 15.2 s gives one, so the period falls between those times; 29.8 s
        // and 30.2 s bracket the second ad.
        Assert.Single(Ads);
        Host.Run(14.6f);
        Assert.Single(Ads);
        Host.Run(0.4f);
        Assert.Equal(2, Ads.Count);

        Host.Reset();
        // Loads the scene without a frame, so the fields below are set before the first update
        // runs.
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        AdsManager.Instance.delayBetweenAds = 0;
        Object.FindObjectOfType<AdsPeriodically>().showImmediate = true;
        Host.Frame();
        // With no delay and showImmediate set, the first frame already shows an ad.
        Assert.Single(Ads);
    }

    [Fact]
    public void BrokenLampBlinks()
    {
        Load("Game");
        Transform lamp = Find("BrokenLamp").transform;
        List<bool> lit = new List<bool>();
        for (int frame = 0; frame < 600; frame++)
        {
            Host.Frame();
            // The lamp must have exactly two children, and both must be on or off together on
            // every frame.
            bool[] lights = lamp.Cast<Transform>().Select(t => t.gameObject.activeSelf).ToArray();
            Assert.Equal(2, lights.Length);
            Assert.Equal(lights[0], lights[1]);
            lit.Add(lights[0]);
        }
        string runs = string.Concat(lit.Select(on => on ? '1' : '0'));
        Assert.Contains('0', runs);
        // Every off run lasts at most 11 frames.
        Assert.All(runs.Split('1', System.StringSplitOptions.RemoveEmptyEntries), off => Assert.True(off.Length <= 11));
        // Trimming the outer on runs checks only the complete ones: for example "11011000111"
        // trims to "011000", which leaves one on run, "11".
        Assert.All(runs.Trim('1').Split('0', System.StringSplitOptions.RemoveEmptyEntries), on => Assert.True(on.Length <= 251));
    }
}
