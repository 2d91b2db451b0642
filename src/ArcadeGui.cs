/*
 * Turns on the arcade frame at start. ArcadeMode scales the indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeGui : MonoBehaviour
{
    public GameObject frame;
    public GameObject indicator;
    // Use this for initialization
    void Start()
    {
        frame.SetActive(true);
    }
}
