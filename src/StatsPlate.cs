/*
 * Holds the numbers for a stats display: Start loads the best classic score and sets a starting
 * score with a placeholder opponent, and UpdateText writes only the score.
 */
using UnityEngine;

public class StatsPlate : MonoBehaviour {
    public CustomTextMesh scoreBestText;
    public CustomTextMesh scoreText;
    public CustomTextMesh levelText;
    public CustomTextMesh toBeatNameText;
    public CustomTextMesh toBeatScoreText;

    public int scoreBest = 0;
    public int score = 0;
    public int level = 0;
    public string toBeatName;
    public int toBeatScore = 0;

    void Start() {
        scoreBest = GameSettings.instance.GetScoreClassic();
        // The starting score is 1, not 0.
        score = 1;
        toBeatName = "Unknown";
        toBeatScore = 0;
    }

    void UpdateText() {
        scoreText.SetText(score.ToString());
    }
}
