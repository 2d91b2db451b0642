/*
 * Runs a garage screen that shows one car GameObject at a time, with previous and next buttons for
 * browsing. PlayerPrefs stores ownership as "Car" plus the index, with 1 meaning owned, and stores
 * the selected index under "Car". Buying deducts the price through PlayerMoneyNew and then selects
 * the car. OnBtnFreeCoinsOk starts a rewarded ad, and Reward adds 500 coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageControllerNew : MonoBehaviour
{
    public GameObject[] cars;

    public int[] price;

    public GameObject prevBtn;

    public GameObject nextBtn;

    public GameObject buyBtn;

    public GameObject selectBtn;

    public GameObject selectTxt;
    public GameObject priceTxt;

    private int currentCarIndex = 0;

    private int selectedCarIndex = 0;

    void Start()
    {
        // Car 0 is always marked owned, so a default car is always available.
        PlayerPrefs.SetInt("Car0", 1);

        selectedCarIndex = PlayerPrefs.GetInt("Car", 0);
        currentCarIndex = selectedCarIndex;

        ShowCar();
    }

    public void OnBtnNext()
    {
        currentCarIndex++;
        ShowCar();
    }

    public void OnBtnPrev()
    {
        currentCarIndex--;
        ShowCar();
    }

    public void OnBtnBuy()
    {
        PlayerMoneyNew playerMoney = GameObject.FindObjectOfType<PlayerMoneyNew>();
        if (!playerMoney)
            return;

        // The purchase is refused only when the price exceeds the balance. An equal price is
        // allowed and leaves 0 coins.
        if (price[currentCarIndex] > playerMoney.GetMoney())
            return;

        //PEMBELIAN
        playerMoney.AddMoney(-price[currentCarIndex]);

        PlayerPrefs.SetInt("Car" + currentCarIndex, 1);

        OnBtnSelect();
    }

    private void ShowCar()
    {
        foreach (GameObject car in cars)
        {
            car.SetActive(false);
        }

        cars[currentCarIndex].SetActive(true);

        // The buttons are disabled at the two ends, which keeps currentCarIndex inside cars.
        prevBtn.GetComponent<Button>().interactable = currentCarIndex == 0 ? false : true;

        nextBtn.GetComponent<Button>().interactable = currentCarIndex == cars.Length - 1 ? false : true;

        RefreshGui();
    }

    public void OnBtnSelect()
    {
        selectedCarIndex = currentCarIndex;

        PlayerPrefs.SetInt("Car", selectedCarIndex);

        RefreshGui();
    }

    private void RefreshGui()
    {
        // A missing key reads as 0, so a car is unowned until it is bought.
        if (PlayerPrefs.GetInt("Car" + currentCarIndex, 0) == 0)
        {
            buyBtn.SetActive(true);
            priceTxt.GetComponent<Text>().text = price[currentCarIndex].ToString();
            priceTxt.transform.parent.gameObject.SetActive(true);
            selectTxt.SetActive(false);
            selectBtn.SetActive(false);
        }
        else
        {
            buyBtn.SetActive(false);
            priceTxt.transform.parent.gameObject.SetActive(false);

            // Compares against the stored selection rather than the selectedCarIndex field.
            if (PlayerPrefs.GetInt("Car", 0) == currentCarIndex)
            {
                selectTxt.SetActive(true);
                selectBtn.SetActive(false);
            }
            else {
                selectTxt.SetActive(false);
                selectBtn.SetActive(true);
            }
        }
    }

    public void OnBtnFreeCoins()
    {
    }

    public void OnBtnFreeCoinsOk()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAdsReward();
        }
    }

    public void Reward()
    {
        PlayerMoneyNew playerMoney = GameObject.FindObjectOfType<PlayerMoneyNew>();
        // The coins are saved through PlayerPrefs, and the on-screen balance refreshes.
        playerMoney.AddMoney(500);
    }
}
