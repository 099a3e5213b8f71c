/*
 * Serializable record for one world: scene, name fields, unlock values, classic level list,
 * enabled flag and a 300-second default endless time limit.
 */
using System;

[Serializable]
public class WorldName {
    public string sceneName;
    public string fullNameID;
    public string levelNum;
    public string levelName;
    public int unlockWorld;
    public int unlockPlate;
    public string[] classicLevels;
    public bool enabled;
	public float endlessTimeLimit = 300.0f;
}
