/*
 * Holds a car's lock flag, price and index, with no logic of its own.
 */
using UnityEngine;

public class CarLocked : MonoBehaviour
{
    public bool carLocked;

    public int carPrice;

    public int carIndex;
}
