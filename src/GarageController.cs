/*
 * Runs the garage screen. It shows one car from cars at a time, lets the player page through them,
 * select unlocked cars and buy locked ones, and stores every choice in PlayerPrefs. The chosen car
 * goes under "Car", which GameController.InitPlayer reads, and ownership goes under
 * "Car<index>Open". Each ShowCar call runs CheckCarLock and then CheckCarSelect to set the
 * GarageGuiController widgets. PlayerMoney holds the balance used for purchases.
 */
using UnityEngine;

public class GarageController: MonoBehaviour
{
    public GameObject[] cars;
    public string selectLevel;
	public string bundleIdentifier;					
	public string vkLink;							//link VK.COM group
	public string fbLink;							//link FB group
    public int freeCoinsReward = 1000;

    /// <summary>
    /// curCarIndex is the car being viewed, and selCarIndex is the one saved for play; the two
    /// differ while browsing.
    /// </summary>
    int curCarIndex;								//current car index in array cars[]
    int selCarIndex;								//saved selected car in PlayerPrefs(write|read)

    GarageGuiController guiCtrl;
    PlayerMoney money;

    //For Auto Graphics
    int shadowsInt;
    bool shadows;

	#region main
	void Awake ()
    {
        guiCtrl = GetComponent<GarageGuiController>();
        money = GetComponent<PlayerMoney>();

        // guiCtrl has to be fetched first, because this sets the shadows toggle from the saved
        // value.
        LoadShadowsSettings();
    }

	void Start ()
    {
        selCarIndex = PlayerPrefs.GetInt("Car", 0);

        curCarIndex = selCarIndex;
        ShowCar(curCarIndex);

        Time.timeScale = 1;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBtnExit();
        }
    }

    public void OnBtnExit()
    {
        guiCtrl.dialogExitGame.SetActive(true);
    }

    public void OnBtnNext()
    {
        // The index wraps around: with 3 cars, Next goes from 2 to 0 and Prev goes from 0 to 2.
        curCarIndex++;
        if (curCarIndex == cars.Length)
            curCarIndex = 0;

        ShowCar(curCarIndex);
    }

    public void OnBtnPrev()
    {
        curCarIndex--;
        if (curCarIndex == -1)
            curCarIndex = cars.Length - 1;

        ShowCar(curCarIndex);
    }

    void ShowCar(int index)
	{
		// Hiding every car before showing one keeps exactly one car visible.
		for(int i = 0; i < cars.Length; i++)
		{
			cars[i].SetActive(false);
		}

		cars[index].SetActive(true);
		
		CheckCarLock();
	}

	public void OnBtnSelect()
	{
		selCarIndex = curCarIndex;	
		PlayerPrefs.SetInt("Car", selCarIndex);
		
		ShowCar(curCarIndex);
    }

	public void OnBtnBuy()
	{
		int carprice = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
		int curMoney = money.GetMoney();

		// Only the confirm dialog opens here, and the charge happens in PlayerBuyCar. With a price
		// of 5000, a balance of 5000 passes and a balance of 4000 opens the no-money dialog.
		if(curMoney >= carprice)
		{
			guiCtrl.dialogBuying.SetActive(true);
		}
		else
		{
            guiCtrl.dialogNoMoney.SetActive(true);
        }
    }

    public void FreeCoinsReward()
    {
        // Passing false adds the coins without the coin sound.
        money.AddMoney(freeCoinsReward, false);
    }

    public void OnBtnFreeCoins()
    {
        guiCtrl.dialogFreeCoins.SetActive(true);
    }

    public void OnBtnShowRewardedVideo()
    {
        if (AdsManager.Instance)
        {
            if (!AdsManager.Instance.ShowAdsReward())
            {
                guiCtrl.dialogNoVideo.SetActive(true);
            }
        }
	}
	
	void CheckCarLock()
	{
		CarLocked carLockCmp = cars[curCarIndex].GetComponent<CarLocked>();
	
		// Here the component's carLocked flag can only change from true to false, once PlayerPrefs
		// marks the car as opened.
		if(carLockCmp.carLocked)
		{
			carLockCmp.carLocked = IsCarLocked();
		}

		if(carLockCmp.carLocked)
		{
			guiCtrl.CarLocked(true);
			guiCtrl.SetPrice(carLockCmp.carPrice);
		}
		else
		{
			guiCtrl.CarLocked(false);
			CheckCarSelect();
		}
	}

	bool IsCarLocked()
	{
        // The key for index 2 is "Car2Open"; a missing key or 0 means the car is locked.
        int opened = PlayerPrefs.GetInt("Car" + curCarIndex + "Open", 0);
		
		if(opened == 0)
			return true;
		else
			return false;
	}
	
	void CheckCarSelect()
	{
	    // Clears every widget first, so CarSelected shows either the select button or the selected
	    // label.
	    guiCtrl.DisabledAll();
	
		if(curCarIndex == selCarIndex)
		{
			guiCtrl.CarSelected(true);
		}
		else
		{
			guiCtrl.CarSelected(false);
		}
	}

	public void PlayerBuyCar()
	{
		int carprice = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
			
		// A negative AddMoney takes off the price and saves the new balance at once.
		money.AddMoney(-carprice, false);
		
		PlayerPrefs.SetInt("Car" + curCarIndex + "Open", 1);
		// The component is updated along with PlayerPrefs so that ShowCar shows the car as
		// unlocked straight away.
		cars[curCarIndex].GetComponent<CarLocked>().carLocked = false;
		ShowCar(curCarIndex);
	}

    public void OnBtnMoreGames()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowMoreGames();
        }
    }

    public void OnBtnRate()
	{
		// The store page is opened only when bundleIdentifier is not empty.
		if(bundleIdentifier != string.Empty && !bundleIdentifier.Equals(string.Empty))
        {
			string url = "https://play.google.com/store/apps/details?id=" + bundleIdentifier;
			Application.OpenURL(url);
		}
		else
		{
			Debug.Log("Google Play Game Link not defined");
		}
	}
	
	public void OnBtnVk()
	{
		if(vkLink != string.Empty && !vkLink.Equals(string.Empty))
        {
			Application.OpenURL(vkLink);
		}
		else
		{
			Debug.Log("VK Link not defined");
		}
	}
	
	public void OnBtnFb()
	{
		if(fbLink != string.Empty && !fbLink.Equals(string.Empty))
        {
			Application.OpenURL(fbLink);
		}
		else
		{
			Debug.Log("FB Link not defined");
		}
	}
	
	public void OnBtnPlay()
	{
		Application.LoadLevel(selectLevel);
	}
	
	public void OnBtnYesExit()
	{
		Application.Quit();
	}
	
	public void OnBtnTryExit()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Calbetor+Games");
		Application.Quit ();
	}
    #endregion

    #region Config
    public void OnBtnConfig()
    {
        guiCtrl.dialogSelectControls.SetActive(true);

        ControlType typeControl = (ControlType)PlayerPrefs.GetInt("ControlType", 0);
        // Out-of-range values fall back to Accelerometer for display only and are not written
        // back.
        if (typeControl > ControlType.Buttons)
            typeControl = ControlType.Accelerometer;

        if (typeControl == ControlType.Accelerometer)
        {
            guiCtrl.selectedAccelerometer.enabled = true;
            guiCtrl.selectedButtons.enabled = false;
        }
        else if (typeControl == ControlType.Buttons)
        {
            guiCtrl.selectedAccelerometer.enabled = false;
            guiCtrl.selectedButtons.enabled = true;
        }

    }

    public void SelectControlType(int type)
    {
        // Stores the raw number, and readers correct out-of-range values when they next load it.
        PlayerPrefs.SetInt("ControlType", type);
    }


    void LoadShadowsSettings()
    {
        shadowsInt = PlayerPrefs.GetInt("Shadows", 1);
        shadows = shadowsInt == 1 ? true : false;

        guiCtrl.toggleShadows.isOn = shadows;
    }

    public bool Shadows
    {
        // Write-only: it stores 1 or 0 under "Shadows", which GameController.InitShadows applies
        // in the next run.
        set
        {
            shadows = value;
            shadowsInt = shadows ? 1 : 0;
            PlayerPrefs.SetInt("Shadows", shadowsInt);
        }
    }

        #endregion
    }
