/*
 * These tests walk through the menu scenes: main menu, level select, loading, the garage with its
 * settings, links, exit dialog and orbit camera, and the shop in the main menu. They load a scene,
 * send the same UI events as its buttons, then check the active scene name, which panels and
 * labels exist, Host.Output and PlayerPrefs. Several tests load MainMenu first so that the ad
 * manager exists before the garage or the shop uses it.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Main menu, select level, loading, the garage, its camera and the menu's shop.</summary>
public class MenuTests : Scene
{
    static string Active
    {
        // Name of the current active scene, used to check where each button leads.
        get { return SceneManager.GetActiveScene().name; }
    }

    [Fact]
    public void MainMenuPlayGoesToSelectLevel()
    {
        Load("MainMenu");
        Send("OnBtnPlay");
        Assert.Equal("SelectLevel", Active);
    }

    [Fact]
    public void SelectedModeLevelAndDirectionReachTheGame()
    {
        Load("SelectLevel");
        Send("SelectGameMode", "1");
        Send("SelectGameLevel", "0");
        Send("SelectGameDirection", "3");
        Send("OnBtnPlay");
        Assert.Equal("Loading", Active);
        // Loading needs just over 3 s before it switches to Game.
        Host.Run(3.1f);
        Assert.NotNull(Find("Arcade(Clone)"));
        Assert.NotNull(Find("Bamboo(Clone)"));
        Host.Frame();
        Assert.All(Host.ActiveObjects.Where(go => go.GetComponent<TrafficCar>() != null), car =>
        {
            float z = car.transform.position.z;
            Host.Frame();
            // With mode 1 and direction 3, every traffic car moves toward lower z.
            Assert.True(car.transform.position.z < z);
        });
    }

    [Fact]
    public void LoadingWaitsForItsDelayOrTheAds()
    {
        Load("Loading");
        Host.Run(2.9f);
        Assert.Equal("Loading", Active);
        Host.Run(0.2f);
        // Without ads, Loading switches to Game between 2.9 s and 3.1 s.
        Assert.Equal("Game", Active);

        Load("Loading");
        Send("WaitAds", "true");
        Host.Run(49.5f);
        Assert.Equal("Loading", Active);
        Host.Run(0.6f);
        // While waiting for ads, Loading holds for up to about 50 s, switching between 49.5 s and
        // 50.1 s.
        Assert.Equal("Game", Active);

        Load("Loading");
        Send("WaitAds", "false");
        // When the ad wait ends, Game loads within the same frame that Send runs.
        Assert.Equal("Game", Active);
    }

    [Fact]
    public void GarageBrowsesWithWrapAndShowsLockPriceAndSelection()
    {
        Load("Garage");
        Assert.NotNull(Find("SelectedLbl"));
        // The garage opens on the selected car, so only the selected label shows and no buy
        // button.
        Assert.Null(Find("BuyBtn"));
        Send("OnBtnNext");
        // Only the car being browsed is shown.
        Assert.Equal(new[] { "Coupe" }, new[] { "Sedan", "Coupe", "Sport" }.Where(name => Find(name) != null));
        Assert.Equal("1000", Text("PriceLbl"));
        Assert.NotNull(Find("LockIcon"));
        Assert.Null(Find("SelectBtn"));
        Send("OnBtnPrev");
        Send("OnBtnPrev");
        // Going back twice from the second car wraps from the first to the last car, whose price
        // is 2500.
        Assert.Equal("2500", Text("PriceLbl"));
        Send("OnBtnNext");
        // Going forward from the last car wraps to the first, which is still the selected car.
        Assert.NotNull(Find("SelectedLbl"));
    }

    [Fact]
    public void GarageBuysWithEnoughMoneyAndTheSelectedCarIsDriven()
    {
        PlayerPrefs.SetInt("Money", 999);
        Load("Garage");
        Send("OnBtnNext");
        Send("OnBtnBuy");
        Assert.NotNull(Find("DialogNoMoney"));
        // 999 is below the 1000 price, so the no-money dialog opens instead of the buying dialog.
        Assert.Null(Find("DialogBuying"));

        PlayerPrefs.SetInt("Money", 1500);
        Load("Garage");
        Send("OnBtnNext");
        Send("OnBtnBuy");
        Assert.NotNull(Find("DialogBuying"));
        Send("PlayerBuyCar");
        // Confirming pays 1000 out of 1500 and saves the car as unlocked.
        Assert.Equal("Coins: 500", Text("MoneyTxt"));
        Assert.Equal(1, PlayerPrefs.GetInt("Car1Open"));
        Assert.Null(Find("LockIcon"));
        Send("OnBtnSelect");
        Assert.NotNull(Find("SelectedLbl"));
        Send("OnBtnPlay");
        Assert.Equal("SelectLevel", Active);
        Load("Game");
        // The car selected in the garage is the one spawned in the game.
        Assert.NotNull(Find("Coupe(Clone)"));
    }

    [Fact]
    public void GarageFreeCoinsPayAfterAVideoOrSayThereIsNone()
    {
        // Loading the menu first creates the ad manager that the rewarded video needs.
        Load("MainMenu");
        Load("Garage");
        Send("OnBtnFreeCoins");
        Assert.NotNull(Find("DialogFreeCoins"));
        Send("OnBtnShowRewardedVideo");
        Assert.Equal("Coins: 1000", Text("MoneyTxt"));
        Assert.Null(Find("DialogNoVideo"));
        ChartboostSDK.Chartboost.networkReady = false;
        UnityEngine.Advertisements.Advertisement.networkReady = false;
        Send("OnBtnShowRewardedVideo");
        Assert.NotNull(Find("DialogNoVideo"));
        // With both networks not ready, the no-video dialog opens and no coins are added.
        Assert.Equal(1000, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void GarageSettingsReachTheGame()
    {
        Load("Garage");
        Send("OnBtnConfig");
        Assert.True(Find("Accelerometer").GetComponent<Image>().enabled);
        // By default the accelerometer option is highlighted and shadows are on.
        Assert.False(Find("Buttons").GetComponent<Image>().enabled);
        Assert.True(Find("Shadows").GetComponent<Toggle>().isOn);
        Send("SelectControlType", "1");
        Send("set_Shadows", "false");
        Send("OnBtnConfig");
        Assert.True(Find("Buttons").GetComponent<Image>().enabled);
        Load("Game");
        Assert.NotNull(Find("ButtonControls"));
        Assert.Equal(LightShadows.None, Find("Light").GetComponent<Light>().shadows);
        Load("Garage");
        Send("OnBtnConfig");
        // The shadows choice is saved and shown again when the garage is reopened.
        Assert.False(Find("Shadows").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void GarageLinksMarketButtonsExitAndPlay()
    {
        Load("Garage");
        Assert.NotNull(Find("RateBtn"));
        Send("OnBtnRate");
        Send("OnBtnVk");
        Send("OnBtnFb");
        Assert.Equal(new[] { "OpenURL https://play.google.com/store/apps/details?id=com.example.trafficroad",
            "OpenURL https://vk.com/example", "OpenURL https://facebook.com/example" }, Host.Output);
        Object.FindObjectOfType<GarageController>().bundleIdentifier = "";
        Send("OnBtnRate");
        // With an empty bundle identifier, Rate logs a message instead of opening a link.
        Assert.Equal("Google Play Game Link not defined", Host.Output.Last());

        Load("MainMenu");
        Load("Garage");
        Assert.Null(Find("RateBtn"));
        // Once the menu has created the ad manager, its market setting hides the rate and
        // more-games buttons.
        Assert.Null(Find("TryOurGamesBtn"));
        AdsManager.Instance.market = Market.Google;
        Load("Garage");
        // Setting the market to Google brings the more-games button back on the next garage load.
        Assert.NotNull(Find("TryOurGamesBtn"));
        Send("OnBtnMoreGames");
        Assert.Equal("OpenURL https://play.google.com/store/apps/developer?id=Calbetor+Games", Host.Output.Last());

        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.NotNull(Find("DialogExitGame"));
        Send("OnBtnTryExit");
        // Trying to exit opens the more-games page and then logs Quit.
        Assert.Equal(new[] { "OpenURL https://play.google.com/store/apps/developer?id=Calbetor+Games", "Quit" }, Host.Output.Skip(Host.Output.Count - 2));
        Host.Reset();
        Load("Garage");
        Send("OnBtnYesExit");
        // Confirming exit sets QuitRequested.
        Assert.True(Host.QuitRequested);
        Send("OnBtnPlay");
        Assert.Equal("SelectLevel", Active);
    }

    [Fact]
    public void OrbitCameraTurnsFollowsTouchesAndResumes()
    {
        Load("Garage");
        Transform camera = Find("OrbitCamera").transform, target = Find("Cars").transform;
        Host.Run(1);
        // On its own, the camera turns about 17 to 18 degrees in one second.
        Assert.InRange(camera.eulerAngles.y, 17, 18);
        float yaw = camera.eulerAngles.y;
        Program.Drag(10, 0);
        // A drag of 10 turns the camera by about 35 to 36 degrees.
        Assert.InRange(camera.eulerAngles.y - yaw, 35, 36);
        yaw = camera.eulerAngles.y;
        Host.Run(4.5f);
        // After a touch, the camera stays still for at least 4.5 s and then starts turning again
        // within the next second.
        Assert.Equal(yaw, camera.eulerAngles.y, 3);
        Host.Run(1);
        Assert.True(camera.eulerAngles.y > yaw + 1);
        Assert.Equal(1.5f, (camera.position - target.position).magnitude, 3);
        Program.Pinch(-50);
        // A pinch of -50 moves the camera 0.5 closer to the target.
        Assert.Equal(1f, (camera.position - target.position).magnitude, 3);
        Program.Pinch(50);
        Assert.Equal(1.5f, (camera.position - target.position).magnitude, 3);
        Program.Pinch(50);
        // The distance stops at 1.5 and does not go further out.
        Assert.Equal(1.5f, (camera.position - target.position).magnitude, 3);
        Program.Pinch(-500);
        // A large inward pinch stops at a distance of 0.5.
        Assert.Equal(0.5f, (camera.position - target.position).magnitude, 3);
    }

    [Fact]
    public void ShopBrowsesBetweenDisabledEndsBuysAndSelects()
    {
        PlayerPrefs.SetInt("Money", 799);
        Load("MainMenu");
        // The shop starts at its first car, so Prev is disabled.
        Assert.False(Find("PrevBtn").GetComponent<Button>().interactable);
        Send("OnBtnNext");
        Assert.Equal("800", Text("PriceTxt"));
        Send("OnBtnBuy");
        Assert.NotNull(Find("BuyBtn"));
        // With 799 against a price of 800, buying does nothing: the buy button stays and the money
        // is unchanged.
        Assert.Equal(799, PlayerPrefs.GetInt("Money"));
        Send("OnBtnNext");
        // At the last car, Next is disabled.
        Assert.False(Find("NextBtn").GetComponent<Button>().interactable);
        Assert.NotNull(Find("Sport"));

        PlayerPrefs.SetInt("Money", 1000);
        Send("OnBtnPrev");
        Send("OnBtnBuy");
        Assert.Equal("200", Text("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Car1"));
        // Buying with 1000 leaves 200, marks the car as bought and selects it as well.
        Assert.Equal(1, PlayerPrefs.GetInt("Car"));
        Assert.NotNull(Find("SelectedTxt"));
        Send("OnBtnPrev");
        Assert.NotNull(Find("SelectBtn"));
        Send("OnBtnSelect");
        // Selecting the first, already owned car saves its index, 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Car"));
        Assert.NotNull(Find("SelectedTxt"));
        Send("OnBtnFreeCoinsOk");
        // The free-coins button adds 500, taking 200 to 700.
        Assert.Equal("700", Text("Coins"));
    }
}
