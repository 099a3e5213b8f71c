/*
 * Serializable record pairing a background name with a platform prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class dbgWorldBackground {
	public string backgroundName;
	public GameObject platformPrefab;
}
