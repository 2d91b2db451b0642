/*
 * Sets up one driving run. Awake reads the saved mode, level, direction and car, or the Inspector
 * test values when testing is on, loads the matching prefabs from Resources, and links the level's
 * CityBuilder and the scene's TrafficSpawner. The player car then sets Distance every fixed
 * update. As the distance passes stored thresholds, new city blocks are built and traffic is
 * spawned in both lanes. Pause, restart, menu and game over all work through Time.timeScale and
 * AudioListener.pause, and guiCtrl shows the matching screen.
 */
using UnityEngine;
using System;

using UnityEngine.SceneManagement;

public class GameController: MonoBehaviour 
{
	public bool trackReversed;
	/// <summary>
	/// When isTest is true, its mode, level, direction and car fields replace the PlayerPrefs
	/// values in each Init method.
	/// </summary>
	public Testing testing;						//set test conditions over the Inspector	

	public string menuScene;
	public string loadingScene;

	/// <summary>
	/// Each array is indexed by the numeric GameMode, the numeric GameLevel or the car index, and
	/// each name is a prefab under Resources/Modes, Levels or Cars.
	/// </summary>
	public string[] gameModeName;
    public string[] gameLevelName;
    public string[] carPrefabName;

    public Transform startPoint;
    /// <summary>
    /// InitLevel overwrites this with the loaded level's CityBuilder.CityBlockLength, so the
    /// Inspector value stays in use only when no level is created.
    /// </summary>
    public float cityBlockLength;			//length of a city block

	public GameObject mainLight;

    //Saved Values
    private GameMode curGameMode;
	private GameLevel curGameLevel;
	private GameDirection curGameDirection;

	private GameObject curCar;
	private float distance;						//distance passed
    /// <summary>
    /// All spawn thresholds start at zero, so the first positive Distance spawns traffic in both
    /// lanes.
    /// </summary>
    private float nextSpawnDistanceLeft;
    private float nextSpawnDistanceRight;
    private float nextBuildDistance;

	private bool isPause;
    private bool isGameOver;

    private GUIController guiCtrl;				//handle of GUIController
	private CityBuilder cityBuilder;			//handle of CityBuilder
	private TrafficSpawner trafficSpawner;		//handle of TrafficSpawner

	public float SpawnDistanceMin;				//minimum length of line for spawned
	public float SpawnDistanceMax;				//maximum length of line for spawned

    //For Auto Graphics
    int shadowsInt;
    bool shadows;

    #region main
    void Awake()
	{
        guiCtrl = GetComponent<GUIController>();	

		InitMode();
		InitLevel();
		InitDirection();
		InitPlayer();

		// This must run after InitLevel, which sets cityBlockLength; with a block length of 100,
		// blocks are built at 75, 175, 275 and so on.
		nextBuildDistance = cityBlockLength * 0.75f;
	}

	void Start()
	{
		// Resets normal time and audio at the start of each run.
		UnpauseTime();

        InitShadows();
	}

	void InitMode()
	{
		if(!testing.isTest)
			curGameMode = (GameMode)PlayerPrefs.GetInt("GameMode", 0);
		else
			curGameMode = (GameMode)testing.mode;
		
		// Only 0 and 1 are kept; a stored 2 becomes FreeRide and is saved so that later loads
		// agree.
		if((int)curGameMode > 1)
		{
			curGameMode = GameMode.FreeRide;
			PlayerPrefs.SetInt("GameMode", (int)curGameMode);
		}	

        if (gameModeName.Length > 0)
        {
            //Create Game Mode
            try
            {
                // A missing prefab makes Instantiate throw, and the catch only logs, so the run
                // goes on without a mode object.
                GameObject gameMode = (GameObject)Instantiate(Resources.Load("Modes/" + gameModeName[(int)curGameMode]), Vector3.zero, Quaternion.identity);
                gameMode.SetActive(true);		
            }
            catch
            {
                Debug.LogWarning("Mode prefab with name " + gameModeName[(int)curGameMode] + " not finded in Resource folder");
            }
        }
    }

	void InitLevel()
	{
		if(!testing.isTest)
			curGameLevel = (GameLevel)PlayerPrefs.GetInt("GameLevel", 0);
		else
			curGameLevel = (GameLevel)testing.level;
		
		// Values 0 to 3 are kept; anything higher becomes Bamboo and is saved.
		if((int)curGameLevel > 3)
		{
			curGameLevel = GameLevel.Bamboo;
			PlayerPrefs.SetInt("GameLevel", (int)curGameLevel);
		}			

        if (gameLevelName.Length > 0)
        {
            
            //Create Game Level		
            try
            {
                GameObject gameMap = (GameObject)Instantiate(Resources.Load("Levels/" + gameLevelName[(int)curGameLevel]), Vector3.zero, Quaternion.identity);
                // cityBuilder is assigned only here, and the Distance setter depends on it to
                // build blocks.
                cityBuilder = gameMap.GetComponent<CityBuilder>();
                cityBlockLength = cityBuilder.CityBlockLength;
                gameMap.SetActive(true);
            }
            catch
            {
                Debug.LogError("Level prefab with name " + gameLevelName[(int)curGameLevel] + " not finded in Resource folder");
            }
        }
    }

	void InitDirection()
	{
		if(!testing.isTest)
			curGameDirection = (GameDirection)PlayerPrefs.GetInt("GameDirection", 0);
		else
			curGameDirection = (GameDirection)testing.direction;
		
		// A stored value above BB falls back to FF and is saved.
		if(curGameDirection > GameDirection.BB)
		{
			curGameDirection = GameDirection.FF;
			PlayerPrefs.SetInt("GameDirection", (int)curGameDirection);
		}      
       
        // TrafficSpawner and Stats must already be in the scene at Awake, because both receive the
        // resolved direction here.
        trafficSpawner = FindObjectOfType<TrafficSpawner>();
        trafficSpawner.GameDirection = curGameDirection;
        FindObjectOfType<Stats>().GameDirection = curGameDirection;
    }	

	void InitPlayer()
	{
		int carIndex;

		if(!testing.isTest)
			carIndex = PlayerPrefs.GetInt("Car", 0);
		else
			carIndex = testing.car;

		// An index past the end of the array resets to the first car and is saved.
		if(carIndex >= carPrefabName.Length)
		{
			carIndex = 0;
            PlayerPrefs.SetInt("Car", carIndex);
		}

        if (carPrefabName.Length > 0)
        {
            //Create Player Car
            try
            {
                curCar = (GameObject)Instantiate(Resources.Load("Cars/" + carPrefabName[carIndex]), startPoint.position, startPoint.rotation);
                curCar.SetActive(true);
            }
            catch
            {
                Debug.LogError("Car prefab with name " + carPrefabName[carIndex] + " not finded in Resource folder");
            }
        }
    }

	public GameLevel CurGameLevel
	{
		get{return curGameLevel;}
	}

	void Update()
	{
		//for debugging in editor
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if (!isGameOver)
				SetPause();
		}
	}
	#endregion

	#region pause/unpause
	void SetPause()
	{
		// One flag drives both the pause screen and the time scale, so each call flips between
		// paused and running.
		isPause = !isPause;

		guiCtrl.Pause(isPause);
		if(isPause) PauseTime();
		else UnpauseTime();
	}

	void PauseTime()
	{
		// The time scale is set to a tiny positive value rather than zero, which in practice stops
		// movement and scaled timers.
		Time.timeScale = 0.000000001f;
		AudioListener.pause = true;
	}

	void UnpauseTime()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
	}
	#endregion

	#region buttons
	public void OnBtnPause()
	{
		if (!isGameOver)
			SetPause();
	}

	/// <summary>
	/// This flips the same flag as pausing, so calling it while paused resumes the game.
	/// </summary>
	public void OnBtnContinue()
	{
		SetPause();
	}

	public void OnBtnRestart()
	{
		// Time.timeScale carries over between scenes, so it is reset before loading to keep the
		// new scene from starting frozen.
		UnpauseTime();
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void OnBtnMenu()
	{
		UnpauseTime();
		Application.LoadLevel(menuScene);
	}
	#endregion

	#region cityBuilder, trafficSpawner
	/// <summary>
	/// Each threshold is checked once per set, so one call builds at most one block and spawns at
	/// most one car per lane. With min 20 and max 40, the left gap is 20 to 40 and the right gap is
	/// 40 to 80.
	/// </summary>
	public float Distance
	{
		//call this every fixed update from player car
		set
		{
			distance = value;

			if(distance > nextBuildDistance)
			{
				cityBuilder.Build();
				nextBuildDistance += cityBlockLength;
			}

            if (distance > nextSpawnDistanceLeft)
            {
                 trafficSpawner.Spawn(RoadLine.Left);
                 nextSpawnDistanceLeft += UnityEngine.Random.Range(SpawnDistanceMin, SpawnDistanceMax);
            }

            if (distance > nextSpawnDistanceRight)
            {
                 trafficSpawner.Spawn(RoadLine.Right);
                 nextSpawnDistanceRight += UnityEngine.Random.Range(SpawnDistanceMin * 2, SpawnDistanceMax * 2);
            }
		}
	}

	/// <summary>
	/// The player car calls this by name through SendMessage with a reason. Setting isGameOver
	/// makes Escape and the pause button do nothing, and time is frozen last.
	/// </summary>
	void PlayerLose(string why)
	{
        isGameOver = true;

        FindObjectOfType<Stats>().ShowSumStats();

        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.MissionEnd);
        }

        guiCtrl.ShowPlayerLose(why);
		PauseTime();
	}
	#endregion

	#region Graphic Settings

	void InitShadows()
	{
		// A missing key counts as 1 (on), and any other stored value turns shadows off;
		// GarageController.Shadows writes this key.
		shadowsInt = PlayerPrefs.GetInt("Shadows", 1);
		shadows = shadowsInt == 1 ? true : false;

		if(shadows)
		{
			mainLight.GetComponent<Light>().shadows = LightShadows.Soft;
		}
		else
		{
			mainLight.GetComponent<Light>().shadows = LightShadows.None;
		}
	}
	#endregion
}
