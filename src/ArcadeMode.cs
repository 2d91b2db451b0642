/*
 * Runs a fuel-limited mode. One barrel is spawned ahead of the player, and a timer counts down
 * while the GUI indicator shrinks with it. When the timer runs out, the MAIN object receives
 * PlayerLose once. GetFuel refills the timer and moves the barrel far ahead, and a barrel the
 * player has passed is moved ahead by a shorter distance. direction is +1 or -1, taken from
 * trackReversed, so every z offset follows the track.
 */
using UnityEngine;

public class ArcadeMode : MonoBehaviour
{
    public GameObject barrelPrefab;
    public float time;

    private ArcadeGui arcadeGui;

    private Transform barrelTransform;

    private Transform playerTransform;

    private Transform indicatorTransform;

    private float curTime;

    private int direction;

    /// <summary>
    /// Ensures PlayerLose is sent only once after the fuel runs out.
    /// </summary>
    private bool gameOver;

    void Awake()
    {
        GameObject newBarrel = (GameObject)Instantiate(barrelPrefab, Vector3.zero, Quaternion.identity);
        barrelTransform = newBarrel.transform;
    }
    // Use this for initialization
    void Start()
    {
        arcadeGui = (ArcadeGui)FindObjectOfType(typeof(ArcadeGui));
        arcadeGui.enabled = true;
        indicatorTransform = arcadeGui.indicator.transform;
        curTime = time;

        bool reversed = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>().trackReversed;

        direction = reversed? -1 : 1;

        SetupBarrel();
    }

    void SetupBarrel()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        playerTransform = player.transform;

        Vector3 newPosition = playerTransform.position;
        // For example, with the player at z=100 and direction -1, the barrel lands between z=-300
        // and z=-200.
        newPosition.z += direction * Random.Range(300f, 400f);
        newPosition.x = 0;
        newPosition.y += 0.5f;
        barrelTransform.position = newPosition;
        barrelTransform.Rotate(new Vector3(290, 270, 90));
    }

    // Update is called once per frame
    void Update()
    {
        CheckBarrelAtBack();
        FuelSpend();
    }

    void CheckBarrelAtBack()
    {
        // The test compares absolute z values, so it works in both directions. With direction 1, a
        // barrel at 194 and the player at 200 gives 199 < 200, which means the player is more than
        // 5 units past the barrel.
        if (Mathf.Abs(barrelTransform.position.z + (direction * 5)) < Mathf.Abs(playerTransform.position.z))
        {
            TranslateBarrelForward(true);
        }
    }

    void FuelSpend()
    {
        if (curTime > 0)
        {
            curTime -= Time.deltaTime;
            Vector3 newScale = indicatorTransform.localScale;
            // The indicator width is the fraction of fuel left. For example, 15 of 30 seconds
            // gives a scale of 0.5.
            newScale.x = curTime/time;
            indicatorTransform.localScale = newScale;
        }
        else
            if (!gameOver)
            {
                gameOver = true;
                GameObject.FindGameObjectWithTag("MAIN").SendMessage("PlayerLose", "Fuel Spent");
            }
    }

    public void GetFuel()
    {
        curTime = time;
        TranslateBarrelForward(false);
    }

    void TranslateBarrelForward(bool faster)
    {
        Vector3 newPosition = barrelTransform.position;
        if (faster)
            newPosition.z += direction * Random.Range(150f, 200f);
        else
            newPosition.z += direction * Random.Range(300f, 400f);

        // The integer Random.Range excludes its upper bound, so one of the three lane x positions
        // is picked.
        switch (Random.Range(0, 3))
        {
            case 0:
                newPosition.x = -1.8f;
                break;
            case 1:
                newPosition.x = 0f;
                break;
            case 2:
                newPosition.x = 2.05f;
                break;
        }

        barrelTransform.position = newPosition;
    }
}
