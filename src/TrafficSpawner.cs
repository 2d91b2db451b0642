using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns traffic spawnDistance ahead of the player on a lane, moving that lane's way, and reuses
/// the cars that DisableCar has deactivated.
/// </summary>
public class TrafficSpawner : MonoBehaviour
{
    public string[] trafficCarName;
    public float spawnDistance;
    public float leftLinePosX;
    public float rightLinePosX;

    GameDirection gameDirection;
    List<TrafficCar> trafficCars = new List<TrafficCar>();

    public GameDirection GameDirection
    {
        set { gameDirection = value; }
    }

    /// <summary>
    /// The lane's letter in the direction's name: B means the traffic there comes towards the
    /// player, e.g. FB makes the Right lane oncoming.
    /// </summary>
    public static bool IsOncoming(GameDirection gameDirection, RoadLine line)
    {
        return gameDirection.ToString()[(int)line] == 'B';
    }

    public void Spawn(RoadLine line)
    {
        int direction = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>().trackReversed ? -1 : 1;
        int carDirection = IsOncoming(gameDirection, line) ? -direction : direction;

        Vector3 position = GameObject.FindGameObjectWithTag("Player").transform.position;
        position.x = line == RoadLine.Left ? leftLinePosX : rightLinePosX;
        position.z += direction * spawnDistance;
        Quaternion rotation = Quaternion.Euler(0, carDirection > 0 ? 0 : 180, 0);

        TrafficCar car = trafficCars.Find(c => !c.gameObject.activeSelf);
        if (car)
        {
            car.transform.position = position;
            car.transform.rotation = rotation;
        }
        else
        {
            string carName = trafficCarName[Random.Range(0, trafficCarName.Length)];
            car = ((GameObject)Instantiate(Resources.Load("Traffic/" + carName), position, rotation)).GetComponent<TrafficCar>();
            trafficCars.Add(car);
        }
        car.Direction = carDirection;
        car.gameObject.SetActive(true);
    }
}
