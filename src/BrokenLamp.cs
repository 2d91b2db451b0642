/*
 * Makes the child objects flicker forever: off, on, off, on, with random gaps of up to 0.2 s. The
 * children then stay lit for 1 to 5 s before the next flicker, and the cycle runs until the
 * GameObject is deactivated or destroyed.
 */
using UnityEngine;
using System.Collections;

public class BrokenLamp : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine("Blinking");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator Blinking() 
    {
        while (true) 
        {
            foreach (Transform t in transform)
                t.gameObject.SetActive(false);
            yield return new WaitForSeconds(Random.Range(0f, 0.2f));

            foreach (Transform t in transform)
                t.gameObject.SetActive(true);
            yield return new WaitForSeconds(Random.Range(0f, 0.2f));

            foreach (Transform t in transform)
                t.gameObject.SetActive(false);
            yield return new WaitForSeconds(Random.Range(0f, 0.2f));

            foreach (Transform t in transform)
                t.gameObject.SetActive(true);
            yield return new WaitForSeconds(Random.Range(1f, 5f));
        }
    }

}
