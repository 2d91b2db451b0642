/*
 * When this renderer stops being visible to every camera, asks this object or a parent to handle
 * DisableCar, if any does.
 */
using UnityEngine;

public class DisableCar : MonoBehaviour {

    void OnBecameInvisible() 
    {
        SendMessageUpwards("DisableCar", SendMessageOptions.DontRequireReceiver);
    }
}
