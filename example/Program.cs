// The console host: it does the engine's part for the game. It builds the scenes and prefabs in
// code (art is blank), loads MainMenu, then reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Guards Register so the scenes and assets are added only on its first call; every later call
    /// returns at once.
    /// </summary>
    static bool registered;
    /// <summary>
    /// Gap in x between the two simulated fingers of Pinch. It starts at 200 and keeps each pinch's
    /// change, so a later pinch command starts from the gap the previous one left.
    /// </summary>
    static float fingerGap = 200;

    /// <summary>
    /// Registers the content, loads MainMenu and calls Host.Frame once before reading any input. It
    /// then handles one command per line until quit, end of input or Host.QuitRequested. Each
    /// command except quit and show is followed by at least one Host.Frame call, so its effect is
    /// processed before the next line is read.
    /// </summary>
    public static void Main()
    {
        Register();
        SceneManager.LoadScene("MainMenu");
        Host.Frame();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splitting on spaces and dropping empty entries lets several spaces separate words; a
            // blank line gives no words and is skipped.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // Only the second word is passed on as the argument. Later words are ignored, except
            // that drag reads the third word as dy.
            string arg = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "quit": return;
                case "show": Show(); break;
                case "wait": Host.Run(Number(arg)); break;
                case "drag": Drag(Number(arg), Number(words[2])); break;
                case "pinch": Pinch(Number(arg)); break;
                case "scene": SceneManager.LoadScene(arg); Host.Frame(); break;
                // The key name must match a KeyCode member exactly, since Enum.Parse here is
                // case-sensitive and throws on an unknown name.
                case "key": Host.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Host.Frame(); break;
                case "tilt": Host.Tilt(Number(arg)); Host.Frame(); break;
                default:
                    // Any other first word is taken as a message name and handed to Host.Dispatch
                    // with the optional argument. A result of 0 is reported as having no receiver,
                    // and a frame runs either way.
                    if (Host.Dispatch(words[0], arg) == 0)
                        Console.WriteLine("No receiver for " + words[0]);
                    Host.Frame();
                    break;
            }
        }
    }

    /// <summary>
    /// InvariantCulture makes a dot the decimal separator whatever the machine's locale. Null or
    /// malformed text throws instead of giving 0.
    /// </summary>
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Only x differs between the fingers of a pinch, so their distance is simply the difference of
    /// the x values passed here.
    /// </summary>
    static Touch Finger(float x, float dx, float dy)
    {
        return new Touch { phase = TouchPhase.Moved, position = new Vector2(x, 0), deltaPosition = new Vector2(dx, dy) };
    }

    /// <summary>One finger moves by (dx, dy) for a frame.</summary>
    public static void Drag(float dx, float dy)
    {
        // The touch is held for exactly one Host.Frame. Host.Touch with no arguments then clears
        // it, so the move is not seen again on later frames. Example: "drag 10 -5" gives one frame
        // with deltaPosition (10, -5).
        Host.Touch(Finger(0, dx, dy));
        Host.Frame();
        Host.Touch();
    }

    /// <summary>Two fingers rest for a frame, then their gap changes by d.</summary>
    public static void Pinch(float d)
    {
        // The first frame puts both fingers down without delta, so the starting gap can be read.
        // The second frame moves the second finger by d with deltaPosition (d, 0). Example: with
        // fingerGap 200, "pinch -50" gives a frame at gap 200, then one at 150, and the next pinch
        // starts from 150.
        Host.Touch(Finger(0, 0, 0), Finger(fingerGap, 0, 0));
        Host.Frame();
        fingerGap += d;
        Host.Touch(Finger(0, 0, 0), Finger(fingerGap, d, 0));
        Host.Frame();
        Host.Touch();
    }

    /// <summary>The active objects under Canvas with their state, then the other active objects.</summary>
    static void Show()
    {
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name);
        List<string> others = new List<string>();
        foreach (GameObject go in Host.ActiveObjects)
        {
            // Walks up the ancestors looking for one named Canvas; the object itself is not
            // checked. A Canvas object therefore lands in the others list, not among the UI lines.
            Transform t = go.transform.parent;
            while (t != null && t.name != "Canvas")
                t = t.parent;
            if (t == null)
            {
                others.Add(go.name);
                continue;
            }
            // Tags are appended in the fixed order text, button, image, toggle, so an object with
            // several of these components gets several tags. Newlines in a text are shown as " | "
            // to keep each object on one output line.
            string line = "  " + go.name;
            if (go.GetComponent<Text>())
                line += ": \"" + go.GetComponent<Text>().text.Replace("\n", " | ") + "\"";
            if (go.GetComponent<Button>())
                line += go.GetComponent<Button>().interactable ? " [button]" : " [button disabled]";
            if (go.GetComponent<Image>())
                line += go.GetComponent<Image>().enabled ? " [image]" : " [image hidden]";
            if (go.GetComponent<Toggle>())
                line += go.GetComponent<Toggle>().isOn ? " [on]" : " [off]";
            Console.WriteLine(line);
        }
        // Every active object with no Canvas ancestor is printed on this one comma-separated line,
        // after the UI lines.
        Console.WriteLine("Objects: " + string.Join(", ", others));
    }

    /// <summary>
    /// Parents the new object first and sets its active flag last; passing active false lets a
    /// panel start hidden.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the component rather than the object, so callers reach the object through its
    /// gameObject.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Returns the GameObject, not the Button, because the controller fields it fills hold
    /// GameObjects.
    /// </summary>
    static GameObject Btn(string name, Transform parent, bool active = true)
    {
        return Add<Button>(name, parent, active).gameObject;
    }

    /// <summary>Adds every scene and Resources asset once.</summary>
    public static void Register()
    {
        if (registered)
            return;
        registered = true;
        Host.AddScene("MainMenu", MainMenu);
        Host.AddScene("Garage", Garage);
        Host.AddScene("SelectLevel", SelectLevel);
        Host.AddScene("Loading", Loading);
        Host.AddScene("Game", Game);

        // The second argument is the tier that Stats multiplies into the score. Example: the Sport
        // car at 100 km/h earns 100 * 2 = 200 points per second from CalcScores alone.
        Host.AddAsset("Cars/Sedan", () => Car("Sedan", 1, 30));
        Host.AddAsset("Cars/Coupe", () => Car("Coupe", 1.5f, 35));
        Host.AddAsset("Cars/Sport", () => Car("Sport", 2, 40));
        Host.AddAsset("Traffic/Bus", () => Traffic("Bus", 8, 8));
        Host.AddAsset("Traffic/Truck", () => Traffic("Truck", 10, 6));
        Host.AddAsset("Modes/FreeRide", () => Obj("FreeRide"));
        Host.AddAsset("Modes/Arcade", () =>
        {
            ArcadeMode arcade = Add<ArcadeMode>("Arcade");
            arcade.time = 30;
            // The barrel prefab is registered with a null path and kept in arcade.barrelPrefab,
            // the value Host.AddAsset returns.
            arcade.barrelPrefab = Host.AddAsset(null, () =>
            {
                GameObject barrel = Obj("Barrel");
                barrel.tag = "Barrel";
                barrel.AddComponent<BoxCollider>();
                return barrel;
            });
            return arcade.gameObject;
        });
        for (int i = 1; i <= 3; i++)
        {
            // block and lamp are declared inside the loop so each lambda captures its own copy.
            // Capturing the loop variable i directly would give every factory the value 4 once the
            // loop has ended.
            string block = "BambooBlock" + i;
            // Only BambooBlock1 gets a BrokenLamp with LampLight and LampGlow children.
            bool lamp = i == 1;
            Host.AddAsset("Levels/" + block, () =>
            {
                GameObject go = Obj(block);
                Obj("Buildings", go.transform);
                if (lamp)
                {
                    Transform brokenLamp = Add<BrokenLamp>("BrokenLamp", go.transform).transform;
                    Obj("LampLight", brokenLamp);
                    Obj("LampGlow", brokenLamp);
                }
                return go;
            });
        }
        Host.AddAsset("Levels/Bamboo", () =>
        {
            CityBuilder city = Add<CityBuilder>("Bamboo");
            // These names must match the "Levels/BambooBlock" paths registered in the loop above.
            city.cityBlockName = new[] { "BambooBlock1", "BambooBlock2", "BambooBlock3" };
            city.cityBlockLength = 100;
            return city.gameObject;
        });
    }

    static GameObject Car(string name, float tier, float maxSpeed)
    {
        PlayerCar car = Add<PlayerCar>(name);
        // The "Player" tag is how TrafficSpawner.Spawn finds the car to place traffic ahead of it.
        car.gameObject.tag = "Player";
        car.gameObject.AddComponent<Rigidbody>();
        car.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1.4f, 4);
        car.tier = tier;
        car.maxSpeed = maxSpeed;
        car.carSpeedHor = 3;
        car.maxPos = 1.8f;
        car.speedUp = 4;
        car.carBraking = 10;
        car.veryLowSpeed = 3;
        // The chassis and wheel parts are empty child objects. The steering wheel hangs under the
        // chassis and the front wheels under Wheels. The rear wheels are created but assigned to
        // no field.
        car.chassis = Obj("Chassis", car.transform).transform;
        car.steeringWheel = Obj("SteeringWheel", car.chassis).transform;
        car.driverPos = Obj("DriverPos", car.transform).transform;
        car.wheelsTransform = Obj("Wheels", car.transform).transform;
        car.FL_Wheel = Obj("FL_Wheel", car.wheelsTransform).transform;
        car.FR_Wheel = Obj("FR_Wheel", car.wheelsTransform).transform;
        Obj("RL_Wheel", car.wheelsTransform);
        Obj("RR_Wheel", car.wheelsTransform);
        return car.gameObject;
    }

    static GameObject Traffic(string name, float speed, float length)
    {
        TrafficCar car = Add<TrafficCar>(name);
        car.gameObject.tag = "TrafficCar";
        car.speed = speed;
        // The third argument sets the collider's z size, so the Bus is 8 units long and the Truck
        // 10.
        car.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.8f, 2.5f, length);
        // DisableCar sits on a Body child, so a message it sends upwards reaches the TrafficCar
        // component on the root.
        Add<DisableCar>("Body", car.transform);
        return car.gameObject;
    }

    static void MainMenu()
    {
        Add<MainMenuController>("Menu").selectLevelScene = "SelectLevel";
        AdsManager ads = Add<AdsManager>("AdsManager");
        ads.market = Market.Play;
        ads.delayBetweenAds = 10;
        AdsPeriodically periodically = Add<AdsPeriodically>("AdsPeriodically");
        periodically.timeToShowAds = 15;
        periodically.loc = Location.MissionEnd;

        Transform canvas = Obj("Canvas").transform;
        Btn("PlayBtn", canvas);
        Label("Coins", canvas).gameObject.AddComponent<PlayerMoneyNew>();
        GarageControllerNew shop = Add<GarageControllerNew>("Shop");
        // cars and price are parallel by index: Sedan costs 0, Coupe 800, Sport 2000.
        shop.cars = new[] { Obj("Sedan", shop.transform), Obj("Coupe", shop.transform), Obj("Sport", shop.transform) };
        shop.price = new[] { 0, 800, 2000 };
        shop.prevBtn = Btn("PrevBtn", canvas);
        shop.nextBtn = Btn("NextBtn", canvas);
        shop.buyBtn = Btn("BuyBtn", canvas);
        shop.selectBtn = Btn("SelectBtn", canvas);
        shop.selectTxt = Label("SelectedTxt", canvas, "Selected").gameObject;
        // PriceTxt sits under PricePanel, so deactivating the panel also hides the price, because
        // activeInHierarchy checks the parents.
        shop.priceTxt = Label("PriceTxt", Obj("PricePanel", canvas).transform).gameObject;
        Btn("FreeCoinsBtn", canvas);
    }

    static void Garage()
    {
        Transform canvas = Obj("Canvas").transform;
        GameObject main = Obj("Garage");
        GarageGuiController gui = main.AddComponent<GarageGuiController>();
        gui.selectBtn = Btn("SelectBtn", canvas);
        gui.selectLbl = Label("SelectedLbl", canvas, "Selected").gameObject;
        gui.priceLbl = Label("PriceLbl", canvas).gameObject;
        gui.buyBtn = Btn("BuyBtn", canvas);
        gui.lockIcon = Add<Image>("LockIcon", canvas).gameObject;
        gui.moneyTxt = Label("MoneyTxt", canvas);
        gui.rateBtn = Btn("RateBtn", canvas);
        gui.tryOurGamesBtn = Btn("TryOurGamesBtn", canvas);
        // These buttons are created only so the scene has them; no field refers to them.
        foreach (string name in new[] { "PrevBtn", "NextBtn", "FreeCoinsBtn", "ConfigBtn", "VkBtn", "FbBtn", "PlayBtn", "ExitBtn" })
            Btn(name, canvas);
        gui.dialogBuying = Label("DialogBuying", canvas, "Buy this car?").gameObject;
        gui.dialogNoMoney = Label("DialogNoMoney", canvas, "Not enough coins").gameObject;
        gui.dialogNoVideo = Label("DialogNoVideo", canvas, "No video available").gameObject;
        gui.dialogFreeCoins = Label("DialogFreeCoins", canvas, "Watch a video for free coins?").gameObject;
        gui.dialogExitGame = Label("DialogExitGame", canvas, "Exit the game?").gameObject;
        gui.dialogSelectControls = Obj("DialogSelectControls", canvas);
        gui.selectedAccelerometer = Add<Image>("Accelerometer", gui.dialogSelectControls.transform);
        gui.selectedButtons = Add<Image>("Buttons", gui.dialogSelectControls.transform);
        gui.toggleShadows = Add<Toggle>("Shadows", gui.dialogSelectControls.transform);
        // Every dialog starts inactive. The control images and the shadows toggle live under
        // DialogSelectControls, so they are hidden along with it.
        foreach (GameObject dialog in new[] { gui.dialogBuying, gui.dialogNoMoney, gui.dialogNoVideo, gui.dialogFreeCoins, gui.dialogExitGame, gui.dialogSelectControls })
            dialog.SetActive(false);

        GarageController garage = main.AddComponent<GarageController>();
        garage.selectLevel = "SelectLevel";
        garage.bundleIdentifier = "com.example.trafficroad";
        garage.vkLink = "https://vk.com/example";
        garage.fbLink = "https://facebook.com/example";
        Transform cars = Obj("Cars").transform;
        // Garage prices are its own (1000 and 2500) and differ from the MainMenu shop's 800 and
        // 2000.
        int[] prices = { 0, 1000, 2500 };
        garage.cars = new GameObject[prices.Length];
        for (int i = 0; i < prices.Length; i++)
        {
            CarLocked car = Add<CarLocked>(new[] { "Sedan", "Coupe", "Sport" }[i], cars);
            // Only index 0, the Sedan with price 0, starts unlocked.
            car.carLocked = i > 0;
            car.carPrice = prices[i];
            car.carIndex = i;
            garage.cars[i] = car.gameObject;
        }
        PlayerMoney money = main.AddComponent<PlayerMoney>();
        money.preface = "Coins: ";
        money.withSound = true;

        GameObject camera = Obj("OrbitCamera");
        camera.AddComponent<Camera>();
        MouseOrbitImproved orbit = camera.AddComponent<MouseOrbitImproved>();
        orbit.useTouch = true;
        // The camera orbits the Cars parent, which holds all three garage cars.
        orbit.target = cars;
        orbit.pinchSpeed = 0.1f;
    }

    static void SelectLevel()
    {
        Add<SelectLevelController>("SelectLevel").loadingScene = "Loading";
        Transform canvas = Obj("Canvas").transform;
        // These buttons exist by name only; no field refers to them.
        foreach (string name in new[] { "FreeRideBtn", "ArcadeBtn", "BambooBtn", "DirectionBtn", "PlayBtn" })
            Btn(name, canvas);
    }

    static void Loading()
    {
        LoadLevel load = Add<LoadLevel>("Loading");
        load.delay = 3;
        load.gameLevelScene = "Game";
        // The ad component shares the Loading object with LoadLevel.
        load.gameObject.AddComponent<AdsRunAtStart>().loc = Location.MissionEnd;
        Label("LoadingTxt", Obj("Canvas").transform, "Loading...");
    }

    static void Game()
    {
        Transform canvas = Obj("Canvas").transform;
        Stats stats = Add<Stats>("Stats");
        stats.distanceTxt = Label("DistanceTxt", canvas, "0.000");
        stats.speedTxt = Label("SpeedTxt", canvas, "0");
        stats.highSpeedTxt = Label("HighSpeedTxt", canvas, "0.0");
        stats.opposingLaneTxt = Label("OpposingLaneTxt", canvas, "0.0");
        stats.scoreTxt = Label("ScoreTxt", canvas, "0");

        // The lane x values of ±1.8 match the car's maxPos of 1.8 and the start point's x.
        TrafficSpawner spawner = Add<TrafficSpawner>("TrafficSpawner");
        spawner.trafficCarName = new[] { "Bus", "Truck" };
        spawner.spawnDistance = 150;
        spawner.leftLinePosX = -1.8f;
        spawner.rightLinePosX = 1.8f;

        GameObject mainCamera = Obj("MainCamera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<EVP.VehicleCameraController>();

        ArcadeGui arcadeGui = Add<ArcadeGui>("ArcadeGui");
        // ArcadeGui starts disabled and its FuelFrame inactive, so the fuel UI shows nothing until
        // something enables them.
        arcadeGui.enabled = false;
        arcadeGui.frame = Obj("FuelFrame", canvas, false);
        arcadeGui.indicator = Add<Image>("FuelIndicator", arcadeGui.frame.transform).gameObject;

        GameObject main = Obj("Main");
        // "MAIN" is the tag TrafficSpawner.Spawn looks up to read GameController.trackReversed.
        // The object must stay active, since FindGameObjectWithTag finds only active objects.
        main.tag = "MAIN";
        GameController game = main.AddComponent<GameController>();
        game.menuScene = "MainMenu";
        game.loadingScene = "Loading";
        // These names must match the "Modes/", "Levels/" and "Cars/" paths registered in Register.
        game.gameModeName = new[] { "FreeRide", "Arcade" };
        game.gameLevelName = new[] { "Bamboo" };
        game.carPrefabName = new[] { "Sedan", "Coupe", "Sport" };
        game.startPoint = Obj("StartPoint").transform;
        // Starting at x 1.8 puts the player on the Right lane.
        game.startPoint.position = new Vector3(1.8f, 0, 0);
        Light light = Add<Light>("Light");
        light.shadows = LightShadows.Hard;
        game.mainLight = light.gameObject;
        game.SpawnDistanceMin = 40;
        game.SpawnDistanceMax = 80;

        GUIController gui = main.AddComponent<GUIController>();
        gui.pauseBtn = Btn("PauseBtn", canvas);
        gui.pauseGui = Obj("PausePanel", canvas, false);
        gui.controlTypeAccelGui = Obj("TiltControls", canvas, false);
        gui.controlTypeBtnsGui = Obj("ButtonControls", canvas, false);
        gui.playerLoseGui = Obj("LosePanel", canvas, false);
        gui.playerLoseMsg = Label("LoseMsg", gui.playerLoseGui.transform);
        gui.moneyTxt = Label("MoneyTxt", canvas);
        stats.sumStatsTxt = Label("SumStatsTxt", gui.playerLoseGui.transform);
        // The pause and lose panels each get their own RestartBtn and MenuBtn, so these names
        // repeat in the hierarchy and Show lists each copy.
        foreach (GameObject panel in new[] { gui.pauseGui, gui.playerLoseGui })
        {
            Btn("RestartBtn", panel.transform);
            Btn("MenuBtn", panel.transform);
        }
        Btn("ContinueBtn", gui.pauseGui.transform);
        // Accelerate and brake buttons exist in both control layouts; only the buttons layout also
        // gets LeftBtn and RightBtn.
        foreach (string name in new[] { "AccelerateBtn", "BrakeBtn" })
        {
            Btn(name, gui.controlTypeAccelGui.transform);
            Btn(name, gui.controlTypeBtnsGui.transform);
        }
        Btn("LeftBtn", gui.controlTypeBtnsGui.transform);
        Btn("RightBtn", gui.controlTypeBtnsGui.transform);

        main.AddComponent<InputController>();
        main.AddComponent<PlayerMoney>().preface = "Coins: ";
    }
}
