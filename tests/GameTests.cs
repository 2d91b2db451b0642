/*
 * These tests cover the Game scene. PlayerPrefs are set before Load to choose mode, level,
 * direction, car, controls and shadows. The tests then drive the player by sending the control
 * setters or by moving the player's transform directly, and they check spawned clones, traffic
 * positions, HUD texts and saved values frame by frame. The Player and TrafficCars lookups are run
 * again on each access, so they follow objects that are activated or retired.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The game scene: start, drive, city, traffic, stats, crash, pause and arcade.</summary>
public class GameTests : Scene
{
    static Transform Player
    {
        get { return GameObject.FindGameObjectWithTag("Player").transform; }
    }

    static GameObject[] TrafficCars
    {
        // Only active objects are listed, so retired cars drop out of this array.
        get { return Host.ActiveObjects.Where(go => go.GetComponent<TrafficCar>() != null).ToArray(); }
    }

    [Fact]
    public void GameStartsWithTheSavedChoices()
    {
        PlayerPrefs.SetInt("GameMode", 1);
        PlayerPrefs.SetInt("GameDirection", (int)GameDirection.BB);
        PlayerPrefs.SetInt("Car", 2);
        PlayerPrefs.SetInt("Shadows", 0);
        Load("Game");
        // An extra frame lets traffic appear before positions are sampled.
        Host.Frame();
        Assert.NotNull(Find("Arcade(Clone)"));
        Assert.NotNull(Find("Bamboo(Clone)"));
        Assert.NotNull(Find("Sport(Clone)"));
        Assert.Equal(LightShadows.None, Find("Light").GetComponent<Light>().shadows);
        float[] z = TrafficCars.Select(car => car.transform.position.z).ToArray();
        Host.Frame();
        Assert.Equal(2, z.Length);
        // The list is queried again and zipped with the earlier z values in the same order; with
        // direction BB, both lanes' cars move toward lower z.
        Assert.All(TrafficCars.Zip(z), pair => Assert.True(pair.First.transform.position.z < pair.Second));
    }

    [Fact]
    public void ChoicesOutOfRangeFallBackAndAreSaved()
    {
        foreach (string key in new[] { "GameMode", "GameLevel", "GameDirection", "Car" })
            PlayerPrefs.SetInt(key, 9);
        Load("Game");
        Assert.NotNull(Find("FreeRide(Clone)"));
        Assert.NotNull(Find("Bamboo(Clone)"));
        Assert.NotNull(Find("Sedan(Clone)"));
        // An unset Shadows key leaves soft shadows on.
        Assert.Equal(LightShadows.Soft, Find("Light").GetComponent<Light>().shadows);
        foreach (string key in new[] { "GameMode", "GameLevel", "GameDirection", "Car" })
            Assert.Equal(0, PlayerPrefs.GetInt(key, -1));
    }

    [Fact]
    public void ButtonsDriveSteerWithinTheLaneAndShowDistanceAndSpeed()
    {
        PlayerPrefs.SetInt("ControlType", (int)ControlType.Buttons);
        Load("Game");
        Assert.NotNull(Find("ButtonControls"));
        PlayerCar car = Object.FindObjectOfType<PlayerCar>();
        Send("set_Accelerate", "true");
        Send("set_RightSteer", "true");
        Host.Run(8);
        // Holding right steer for 8 s stops x exactly at the negative lane limit, so the limit
        // clamps x rather than being approached.
        Assert.Equal(-car.maxPos, Player.position.x);
        // A w below 1 means the chassis is still turned away from its resting rotation while
        // steering.
        Assert.True(car.chassis.localRotation.w < 0.9999f);
        Assert.Equal("114", Text("SpeedTxt"));
        // The distance label is z scaled by 0.001 with three decimals; for example, z 812.3 shows
        // "0.812".
        Assert.Equal((Player.position.z * 0.001f).ToString("0.000"), Text("DistanceTxt"));
        Send("set_Accelerate", "false");
        Send("set_Brake", "true");
        Host.Run(1);
        // One second of braking slows the car to about 20.
        Assert.InRange(car.speed, 19, 21);
    }

    [Fact]
    public void TiltSteersPastItsDeadZone()
    {
        // Without a ControlType key, the tilt controls are shown.
        Load("Game");
        Assert.NotNull(Find("TiltControls"));
        Host.Tilt(0.03f);
        Host.Run(1);
        // A tilt of 0.03 leaves the car in its starting lane at 1.8, so the tilt falls inside the
        // dead zone.
        Assert.Equal(1.8f, Player.position.x);
        Host.Tilt(0.2f);
        Host.Run(0.5f);
        // A tilt of 0.2 moves the car 0.5 to 0.7 toward the centre within half a second.
        Assert.InRange(Player.position.x, 1.1f, 1.3f);
    }

    [Fact]
    public void CityLaysThreeBlocksAndReusesThemInOrder()
    {
        Load("Game");
        Transform[] blocks = new[] { 1, 2, 3 }.Select(i => Find("BambooBlock" + i + "(Clone)").transform).ToArray();
        // The three blocks start 100 apart at 0, 100 and 200.
        Assert.Equal(new[] { 0f, 100f, 200f }, blocks.Select(b => b.position.z));
        Send("set_Accelerate", "true");
        // The 1000-frame cap ends the loop even if the player never reaches z 180.
        for (int frame = 0; frame < 1000 && Player.position.z < 180; frame++)
            Host.Frame();
        Host.Frame();
        // The first two blocks have each moved ahead by 300, three blocks of 100, while the third
        // stays where it was; so blocks are reused by moving them to the front of the row.
        Assert.Equal(new[] { 300f, 400f, 200f }, blocks.Select(b => b.position.z));
    }

    [Fact]
    public void TrafficSpawnsAheadInEachLanesDirectionAtTheGaps()
    {
        PlayerPrefs.SetInt("GameDirection", (int)GameDirection.FB);
        Load("Game");
        Host.Frame();
        Transform left = TrafficCars.Single(car => car.transform.position.x == -1.8f).transform;
        Transform right = TrafficCars.Single(car => car.transform.position.x == 1.8f).transform;
        // With direction FB, the car in the left lane (x -1.8) spawns about 150 ahead.
        Assert.InRange(left.position.z, 149, 151);
        float leftZ = left.position.z, rightZ = right.position.z;
        Host.Frame();
        Assert.True(left.position.z > leftZ);
        // With FB, left-lane cars move toward higher z and right-lane cars toward lower z.
        Assert.True(right.position.z < rightZ);

        Host.Reset();
        Load("Game");
        Send("set_Accelerate", "true");
        for (int frame = 0; frame < 1000 && Player.position.z < 170; frame++)
            Host.Frame();
        Assert.InRange(TrafficCars.Count(car => car.transform.position.x < 0), 3, 5);
        // By z 170, gaps have placed three to five cars in the left lane and two or three in the
        // right lane.
        Assert.InRange(TrafficCars.Count(car => car.transform.position.x > 0), 2, 3);
    }

    [Fact]
    public void CarOutOfSightIsRetiredAndReused()
    {
        Load("Game");
        Host.Frame();
        GameObject[] cars = TrafficCars;
        // The message goes to every car, and each one is taken off the active list.
        Send("OnBecameInvisible");
        Assert.Empty(TrafficCars);
        Object.FindObjectOfType<TrafficSpawner>().Spawn(RoadLine.Left);
        // Spawning again brings back one of the earlier car objects instead of creating a new one.
        Assert.Contains(TrafficCars.Single(), cars);
    }

    [Fact]
    public void StatsCountHighSpeedOncomingLaneAndScore()
    {
        PlayerPrefs.SetInt("GameDirection", (int)GameDirection.FB);
        Load("Game");
        Stats stats = Object.FindObjectOfType<Stats>();
        for (int i = 0; i < 50; i++)
        {
            stats.CalcOpposingLane(49, 1.8f);
            stats.CalcOpposingLane(60, -1.8f);
            stats.CalcOpposingLane(60, 0);
            stats.CalcOpposingLane(50, 1.8f);
            // The loop mixes speeds and positions just below and at their limits, so the label
            // values below depend on which calls count.
            stats.CalcHighSpeed(99, 1);
            stats.CalcHighSpeed(100, 2);
        }
        stats.CalcScores(0, 1);
        Assert.Equal("1.0", Text("OpposingLaneTxt"));
        Assert.Equal("1.0", Text("HighSpeedTxt"));
        Assert.Equal("250", Text("ScoreTxt"));
        stats.ShowSumStats();
        // ShowSumStats adds the score to the saved Money and writes it into the summary.
        Assert.Equal(250, PlayerPrefs.GetInt("Money"));
        Assert.Contains("Score: 250", stats.sumStatsTxt.text);
    }

    [Fact]
    public void HittingTrafficEndsTheRun()
    {
        Load("MainMenu");
        // Running the menu for 10.1 s first makes an interstitial due by the time of the crash.
        Host.Run(10.1f);
        PlayerPrefs.SetInt("Money", 100);
        Load("Game");
        Host.Frame();
        Assert.Equal("Coins: 100", Text("MoneyTxt"));
        GameObject car = TrafficCars.First(c => c.transform.position.x > 0);
        // Placing the player on a right-lane car causes the crash on the next frame.
        Player.position = car.transform.position;
        Host.Frame();
        Assert.Equal("Crashed", Text("LoseMsg"));
        // The summary's score equals the coins added to the 100 saved earlier.
        Assert.Contains("Score: " + (PlayerPrefs.GetInt("Money") - 100), Text("SumStatsTxt"));
        Assert.Equal("Coins: " + PlayerPrefs.GetInt("Money"), Text("MoneyTxt"));
        Assert.False(car.GetComponent<TrafficCar>().enabled);
        // After the crash, the hit car stops, time is nearly frozen, and an interstitial is shown.
        Assert.True(Time.timeScale < 0.001f);
        Assert.Contains("Chartboost interstitial: Default", Host.Output);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        // Escape does not open the pause panel after a crash.
        Assert.Null(Find("PausePanel"));
    }

    [Fact]
    public void PauseContinueRestartAndMenu()
    {
        Load("Game");
        Send("OnBtnPause");
        Assert.NotNull(Find("PausePanel"));
        Assert.Null(Find("PauseBtn"));
        float z = Player.position.z;
        Host.Run(1);
        // While paused, a second of running leaves z unchanged to three places.
        Assert.Equal(z, Player.position.z, 3);
        Send("OnBtnContinue");
        Assert.Null(Find("PausePanel"));
        Host.Run(1);
        // After continuing, the car covers more than 2 in one second.
        Assert.True(Player.position.z > z + 2);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.NotNull(Find("PausePanel"));
        GameObject main = Find("Main");
        Send("OnBtnRestart");
        // Restart reloads the scene, so Main is a new object, and time runs at normal speed again.
        Assert.NotSame(main, Find("Main"));
        Assert.Equal(1, Time.timeScale);
        Send("OnBtnPause");
        Send("OnBtnMenu");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Leaving for the menu from pause also puts time back to normal speed.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ArcadeBarrelMovesAheadWhenPassedAndRefuelsWhenTaken()
    {
        PlayerPrefs.SetInt("GameMode", 1);
        Load("Game");
        Assert.NotNull(Find("FuelFrame"));
        Transform barrel = Find("Barrel(Clone)").transform, indicator = Find("FuelIndicator").transform;
        // In arcade mode, the first barrel lies 300 to 400 ahead.
        Assert.InRange(barrel.position.z, 300, 400);
        Host.Run(15);
        // After 15 s the fuel bar is at half, so a full tank lasts about 30 s.
        Assert.InRange(indicator.localScale.x, 0.49f, 0.51f);
        float z = barrel.position.z;
        Player.position = barrel.position;
        Host.Frame();
        Assert.True(indicator.localScale.x > 0.99f);
        // Taking the barrel fills the bar and moves the barrel 300 to 400 further on.
        Assert.InRange(barrel.position.z - z, 300, 400);
        z = barrel.position.z;
        Player.position = new Vector3(0, 0, z + 10);
        Host.Frame();
        // Passing the barrel by 10 without taking it moves it 150 to 200 ahead of where it was.
        Assert.InRange(barrel.position.z - z, 150, 200);
    }

    [Fact]
    public void EmptyTankEndsTheArcadeRun()
    {
        PlayerPrefs.SetInt("GameMode", 1);
        Load("Game");
        Host.Run(29);
        Assert.Null(Find("LosePanel"));
        Host.Run(2);
        // With a tank of about 30 s, no lose panel shows at 29 s, but one shows by 31 s with the
        // fuel message.
        Assert.Equal("Fuel Spent", Text("LoseMsg"));
    }
}
