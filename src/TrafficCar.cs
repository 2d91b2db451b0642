using UnityEngine;

/// <summary>
/// Drives along z in the direction the spawner gives. Disabled after a crash, it stops.
/// </summary>
public class TrafficCar : MonoBehaviour
{
    public float speed;

    int direction = 1;

    public int Direction
    {
        set { direction = value; }
    }

    void Update()
    {
        transform.position += Vector3.forward * (direction * speed * Time.deltaTime);
    }

    /// <summary>
    /// Sent up by DisableCar once the car is out of sight; the spawner reuses it.
    /// </summary>
    void DisableCar()
    {
        gameObject.SetActive(false);
    }
}
