/*
 * Loads each named block from Resources/Levels once, keeps the blocks inactive and reuses them in
 * a ring. Each Build call places the next block at the current offset, activates it and moves the
 * offset one block length along the track. After the last block it wraps back to the first. Start
 * builds three blocks. With three names and a length of 100, the blocks land at z 0, 100 and 200,
 * then block 0 moves to z 300. When the track is reversed, direction makes those values negative.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityBuilder : MonoBehaviour
{
    [HideInInspector]
    public List<GameObject> cityBlock = new List<GameObject>();
    public string[] cityBlockName;
    public int flowDensity;
    public float cityBlockLength;
    int curIndexBlock;
    Vector3 curOffsetV3;

    int direction;
    void Awake()
    {
        InstantiateCityBlocks();
    }

    void Start()
    {
        bool reversed = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>().trackReversed;

        direction = reversed? -1 : 1;

        for (int i = 0; i < 3; i++)
            Build();
    }

    void InstantiateCityBlocks()
    {
        for (int i = 0; i < cityBlockName.Length; i++)
        {
            GameObject newCityBlock = (GameObject)Instantiate(Resources.Load("Levels/" + cityBlockName[i]), Vector3.zero, Quaternion.identity);
            newCityBlock.transform.SetParent(transform);
            cityBlock.Add(newCityBlock);
            newCityBlock.SetActive(false);
        }
    }

    public void Build()
    {
        BuildCity();
        curIndexBlock++;
        if (curIndexBlock == cityBlock.Count)
            curIndexBlock = 0;
    }

    void BuildCity()
    {
        Transform newCity = cityBlock[curIndexBlock].transform;
        newCity.position = curOffsetV3;
        newCity.gameObject.SetActive(true);
        curOffsetV3 += direction * new Vector3(0, 0, cityBlockLength);
    }

    public float CityBlockLength
    {
        get { return cityBlockLength; }
        set { cityBlockLength = value; }
    }
}
