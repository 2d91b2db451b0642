/*
 * Loads the level-select scene named in the Inspector when Play is pressed.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour 
{
	public string selectLevelScene;
	
	public void OnBtnPlay()
	{
		Application.LoadLevel(selectLevelScene);
	}

    void Update()
    {
    }
}
