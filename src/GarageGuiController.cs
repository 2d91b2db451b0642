/*
 * Holds the garage UI references and switches them on and off. CarLocked and CarSelected set the
 * select, buy, price and lock widgets for the current car, and DisabledAll hides them all.
 * ShowMoney updates the coin text and can flash a colour. Start shows the rate and more-games
 * buttons only when AdsManager reports the Google market.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GarageGuiController : MonoBehaviour
{
    public GameObject selectBtn;
    public GameObject selectLbl;
    public GameObject priceLbl;
    public GameObject buyBtn;
    public GameObject lockIcon;

    //Dialogs
    public GameObject dialogBuying;
    public GameObject dialogNoMoney;
    public GameObject dialogNoVideo;
    public GameObject dialogFreeCoins;
    public GameObject dialogExitGame;
    public GameObject dialogSelectControls;

    public Image selectedAccelerometer;
    public Image selectedButtons;
    public Toggle toggleShadows;
    public Text moneyTxt;
    Color moneyColor;   // the colour the money text returns to after a flash
    int flashes;        // flashes still running

    public GameObject rateBtn;
    public GameObject tryOurGamesBtn;

    void Start()
    {
        if (AdsManager.Instance)
        {
            if (AdsManager.Instance.market == Market.Google)
            {
                rateBtn.SetActive(true);
                tryOurGamesBtn.SetActive(true);
            }
            else
            {
                rateBtn.SetActive(false);
                tryOurGamesBtn.SetActive(false);
            }
        }
    }
	
	
	// Behavior of machine
	public void CarLocked(bool locked)
	{
		// A locked car shows the price, buy button and lock icon; an unlocked car shows only the
		// select button until CarSelected refines it.
		selectBtn.SetActive(!locked);
		selectLbl.SetActive(false);
		priceLbl.SetActive(locked);
		buyBtn.SetActive(locked);
		lockIcon.SetActive(locked);
	}
	
	public void SetPrice(int price)
	{
        priceLbl.GetComponent<Text>().text = price.ToString();
	}
	
	public void CarSelected(bool selected)
	{
		selectBtn.SetActive(!selected);
		selectLbl.SetActive(selected);
	}
	
	public void ShowMoney(string message)
	{
		moneyTxt.text = message;
	}
	
	public void ShowMoney(string message, Color clr)
	{
		moneyTxt.text = message;
		// The colour reverts one second of scaled time after the last call, to the colour read
		// before the first.
		StartCoroutine("ChangeColor", clr);
	}
	
	IEnumerator ChangeColor(Color clr)
	{
		// Only the first flash in a series saves the base colour. For two calls half a second
		// apart, flashes reaches 2, the first wait brings it to 1, and only the second wait
		// restores the colour.
		if (flashes++ == 0)
			moneyColor = moneyTxt.color;
		moneyTxt.color = clr;
		yield return new WaitForSeconds(1);
		if (--flashes == 0)
			moneyTxt.color = moneyColor;
	}
	
	public void DisabledAll()
	{
		selectBtn.SetActive(false);
		selectLbl.SetActive(false);
		priceLbl.SetActive(false);
		buyBtn.SetActive(false);
		lockIcon.SetActive(false);
	}
}
