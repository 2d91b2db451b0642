using UnityEngine;

/// <summary>
/// Saves the chosen mode, level and direction for GameController, then moves on to the loading
/// scene.
/// </summary>
public class SelectLevelController : MonoBehaviour
{
    public string loadingScene;

    public void SelectGameMode(int mode)
    {
        PlayerPrefs.SetInt("GameMode", mode);
    }

    public void SelectGameLevel(int level)
    {
        PlayerPrefs.SetInt("GameLevel", level);
    }

    public void SelectGameDirection(int direction)
    {
        PlayerPrefs.SetInt("GameDirection", direction);
    }

    public void OnBtnPlay()
    {
        Application.LoadLevel(loadingScene);
    }
}
