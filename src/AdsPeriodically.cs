using UnityEngine;

/// <summary>
/// Holds a location and timing settings set in the inspector.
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
    }

    // Update is called once per frame
    void Update()
    {
    }
}
