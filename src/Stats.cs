using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the time at high speed and on an oncoming lane, and the score, as PlayerCar reports
/// each step. At game over the summary is shown and the score is paid as coins.
/// </summary>
public class Stats : MonoBehaviour
{
    public Text distanceTxt;
    public Text speedTxt;
    public Text highSpeedTxt;
    public Text opposingLaneTxt;
    public Text scoreTxt;
    public Text sumStatsTxt;

    public float highSpeed = 100;				//km/h from which high speed counts
    public float opposingLaneSpeed = 50;		//km/h from which the oncoming lane counts

    GameDirection gameDirection;
    float highSpeedTime;
    float opposingLaneTime;
    float score;

    public GameDirection GameDirection
    {
        set { gameDirection = value; }
    }

    public void CalcScores(float speedKmH, float tier)
    {
        score += speedKmH * tier * Time.deltaTime;
        scoreTxt.text = score.ToString("0");
    }

    /// <summary>
    /// High speed adds its time and the same score again.
    /// </summary>
    public void CalcHighSpeed(float speedKmH, float tier)
    {
        if (speedKmH >= highSpeed)
        {
            highSpeedTime += Time.deltaTime;
            score += speedKmH * tier * Time.deltaTime;
            highSpeedTxt.text = highSpeedTime.ToString("0.0");
        }
    }

    public void CalcOpposingLane(float speedKmH, float posX)
    {
        if (posX != 0 && TrafficSpawner.IsOncoming(gameDirection, posX < 0 ? RoadLine.Left : RoadLine.Right) && speedKmH >= opposingLaneSpeed)
        {
            opposingLaneTime += Time.deltaTime;
            score += speedKmH * Time.deltaTime;
            opposingLaneTxt.text = opposingLaneTime.ToString("0.0");
        }
    }

    public void ShowSumStats()
    {
        int coins = (int)score;
        sumStatsTxt.text = "Distance: " + distanceTxt.text + "\nHigh speed: " + highSpeedTime.ToString("0.0")
            + "\nOpposing lane: " + opposingLaneTime.ToString("0.0") + "\nScore: " + coins;

        PlayerMoney money = FindObjectOfType<PlayerMoney>();
        if (money)
        {
            money.AddMoney(coins, true);
        }
    }
}
