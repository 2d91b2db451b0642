using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUIController : MonoBehaviour
{

    [HideInInspector]
    public ControlType typeControl;

    public GameObject pauseBtn;

    public GameObject pauseGui;

    public GameObject controlTypeAccelGui;

    public GameObject controlTypeBtnsGui;

    public GameObject playerLoseGui;

    public Text playerLoseMsg;

    GameObject curControlGui;

    public Text moneyTxt;

    // Use this for initialization
    void Start()
    {
        // typeControl is hidden in the inspector, so it has to be set before Start runs. Only
        // Accelerometer and Buttons select a control panel.
        if (typeControl == ControlType.Accelerometer)
        {
            curControlGui = controlTypeAccelGui;
        }
        else
            if (typeControl == ControlType.Buttons)
            {
                curControlGui = controlTypeBtnsGui;
            }
        curControlGui.SetActive(true);
    }

    public void Pause(bool pause)
    {
        // Pausing hides the pause button and the controls and shows the pause panel; unpausing
        // reverses this.
        pauseBtn.SetActive(!pause);
        pauseGui.SetActive(pause);
        curControlGui.SetActive(!pause);
    }

    public void ShowMoney(string message)
    {
        // Both ShowMoney overloads do nothing while moneyTxt is unset.
        if (moneyTxt)
        {
            moneyTxt.text = message;
        }
    }
    public void ShowMoney(string message, Color clr)
    {
        if (moneyTxt)
        {
            moneyTxt.text = message;
            StartCoroutine("ChangeColor", clr);
        }
    }

    /// <summary>
    /// Swaps in clr for one second, then puts back the color that was read at the start.
    /// </summary>
    IEnumerator ChangeColor(Color clr)
    {
        Color tmpColor = moneyTxt.color;
        moneyTxt.color = clr;
        yield return new WaitForSeconds(1);
        moneyTxt.color = tmpColor;
    }

    public void ShowPlayerLose(string msg)
    {
        playerLoseMsg.text = msg;
        playerLoseGui.SetActive(true);
    }
}
