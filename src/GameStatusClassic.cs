using UnityEngine;

/// <summary>
/// Game status for classic mode.
/// </summary>
public class GameStatusClassic : GameStatusSingleplayer
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public GameStatusClassic()
    {
    }


}
