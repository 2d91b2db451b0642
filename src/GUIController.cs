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
    Color moneyColor;   // the colour the money text returns to after a flash
    int flashes;        // flashes still running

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
    /// Swaps in clr until one second after the last call, then puts back the color read before
    /// the first.
    /// </summary>
    IEnumerator ChangeColor(Color clr)
    {
        if (flashes++ == 0)
            moneyColor = moneyTxt.color;
        moneyTxt.color = clr;
        yield return new WaitForSeconds(1);
        if (--flashes == 0)
            moneyTxt.color = moneyColor;
    }

    public void ShowPlayerLose(string msg)
    {
        playerLoseMsg.text = msg;
        playerLoseGui.SetActive(true);
    }
}
