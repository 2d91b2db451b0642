/*
 * Loads gameLevelScene after delay on the loading screen. WaitAds can hold the load or start it at
 * once, and the load is forced after 50 seconds of scaled time.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour
{
    public float delay = 0f;							//delay before load game scene
    public string gameLevelScene;						//game scene name for load
    float emergencyDelay = 50f;

	void Start () 
	{
        Time.timeScale = 1f;
        Invoke("LoadLev", delay);
	}

	void LoadLev ()
	{
        Application.LoadLevel(gameLevelScene);
	}

    public void WaitAds(bool wait)
    {
        if (wait)
        {
            CancelInvoke("LoadLev");
        }
        else
        {
            LoadLev();
        }
    }

    void Update()
    {
        emergencyDelay -= Time.deltaTime;
        if (emergencyDelay < 0)
        {
            LoadLev();
        }
    }
}
