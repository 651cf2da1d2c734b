/*
 * Groups the town hall door object, its damage textures and the explosion prefab.
 */
using System;
using UnityEngine;

[Serializable()]
public class TownhallConfig
{
    public GameObject texturedTownhallDoorObject;
    public Texture2D[] townhallDamageTextures;
    public GameObject explodeTownhallPrefab;
}
