using System;
using UnityEngine;

/// <summary>
/// Represents an item for sale in the shop. Contains a prefab and cost
/// </summary>
[Serializable]
public class ShopItem
{
    /// <summary>
    /// What gets instantiated to the GameStatus
    /// </summary>
    public GameObject prefab;
    /// <summary>
    /// How much the prefab costs
    /// </summary>
    public int cost;
}
