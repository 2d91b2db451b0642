/*
 * Asks the AdsManager for one ad at loc when the scene starts, if a manager exists.
 */
using UnityEngine;

public class AdsRunAtStart : MonoBehaviour
{
    public Location loc;
    // Use this for initialization
    void Start()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(loc);
        }
    }
}
