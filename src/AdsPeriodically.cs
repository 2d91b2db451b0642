using UnityEngine;

/// <summary>
/// Asks AdsManager for an ad at loc every timeToShowAds seconds, and at once when showImmediate is
/// set.
/// </summary>
public class AdsPeriodically : MonoBehaviour
{
    public bool showImmediate;
    public float timeToShowAds;
    public Location loc;
    float initTimeToShowAds;
    // Use this for initialization
    void Start()
    {
        initTimeToShowAds = timeToShowAds;
        if (showImmediate)
            ShowAds();
    }

    // Update is called once per frame
    void Update()
    {
        timeToShowAds -= Time.deltaTime;
        if (timeToShowAds <= 0)
        {
            ShowAds();
            timeToShowAds = initTimeToShowAds;
        }
    }

    void ShowAds()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(loc);
        }
    }
}
