/*
 * Keeps the coin balance under PlayerPrefs "Money" and shows it on whichever GUIController or
 * GarageGuiController is on the same object. AddMoney changes the balance and saves it at once,
 * flashes the text red, and plays the coin sound when both withSound and the call's flag are set.
 */
using UnityEngine;

public class PlayerMoney : MonoBehaviour
{
	public string preface;
	public bool withSound;

	int money;
	
	GUIController guiCtrl;
	GarageGuiController garageGuiCtrl;

	string clickSound = "coin_bay";
	
	void Awake()
    {
		guiCtrl = GetComponent<GUIController>();
		garageGuiCtrl = GetComponent<GarageGuiController>();
	}
	
	void Start ()
    {
		if(withSound)
		{
			// The sound source is created only when withSound is set, and AddMoney plays it only
			// under the same flag.
			gameObject.AddComponent<AudioSource>();
			GetComponent<AudioSource>().clip = Resources.Load(clickSound) as AudioClip;
			GetComponent<AudioSource>().playOnAwake = false;
		}
		
		LoadMoney();
	}
	
	void LoadMoney()
	{
		money = PlayerPrefs.GetInt("Money", 0);

        if(guiCtrl)
            guiCtrl.ShowMoney(preface + string.Empty + money);
        else if(garageGuiCtrl)
            garageGuiCtrl.ShowMoney(preface + string.Empty + money);
    }
	
	public int GetMoney()
	{
		return money;
	}
	
	public void AddMoney(int _money, bool sound)
	{
		money += _money;
		SaveMoney();

		if (guiCtrl)
		    guiCtrl.ShowMoney(preface + string.Empty + money,new Color(1f, 0f, 0f, 0.5f));

        if (garageGuiCtrl)
            garageGuiCtrl.ShowMoney(preface + string.Empty + money, new Color(1f, 0f, 0f, 0.5f));

        if (withSound && sound)
		{
			GetComponent<AudioSource>().Play();
		}
	}
	
	void SaveMoney()
	{
		PlayerPrefs.SetInt("Money", money);	
	}
}
