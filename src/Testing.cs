/*
 * Serializable test settings: a flag plus mode, level, direction and car numbers.
 */
using System;
using UnityEngine;

[Serializable]
public class Testing
{
    public bool isTest;

    [Space(5)]
    public int mode;

    public int level;

    public int direction;

    public int car;
}
