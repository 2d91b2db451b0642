/*
 * Keeps the coin balance in PlayerPrefs under "Money", which defaults to 0. Mirrors the balance
 * into this object's Text after every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMoneyNew : MonoBehaviour
{
    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        GetComponent<Text>().text = GetMoney().ToString();
    }

    public void AddMoney(int amount)
    {
        PlayerPrefs.SetInt("Money", GetMoney() + amount);
        Refresh();
    }

    public int GetMoney()
    {
        return PlayerPrefs.GetInt("Money", 0);
    }
}
