using UnityEngine;

/// <summary>
/// Per-level settings placed in each level scene: the tutorial to show, the time limit of the time
/// bonus, the time bonus that counts as speedy and the score needed for each star.
/// </summary>
public class LevelConfig : MonoBehaviour
{
	public bool showTurorial;
	public string tutorialTextureName;
	public GameObject tutorialPrefab;
	public float timeLimit = 30f;
	public float speedyScore = 1000f;
	// Total score (level score plus bonuses) needed for the 1st, 2nd, 3rd... star, lowest first.
	public int[] starScores = new int[] { 1000, 3000, 5000 };

	void Awake()
	{
		if(GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.levelConfig = this;
		}
	}

	/// <summary>
	/// The number of stars the score earns: one for every threshold it reaches.
	/// </summary>
	public int CheckStars(int score)
	{
		int stars = 0;
		while(stars < starScores.Length && score >= starScores[stars])
		{
			stars++;
		}
		return stars;
	}
}
