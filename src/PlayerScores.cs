/*
 * Displays a player's goals as a row of images, filling the first score slots with ScoredSprite
 * and the rest with EmptySprite; Start reads the goal target and clears the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScores : MonoBehaviour
{
    public Sprite EmptySprite;
    public Sprite ScoredSprite;

    public Image[] ScoreImages;

    private int winConditionNumOfGoals;

    private void Start()
    {
        winConditionNumOfGoals = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals;

        UpdateScores(0);
    }

    public void UpdateScores(int score)
    {
        for (int i = 0; i < ScoreImages.Length; i++)
        {
            ScoreImages[i].sprite = EmptySprite;

            if (i < score)
                ScoreImages[i].sprite = ScoredSprite;

            // Slots past the goal target are hidden, e.g. a target of 3 hides index 3 onward.
            if (i > winConditionNumOfGoals - 1)
                ScoreImages[i].gameObject.SetActive(false);
        }
    }
}
