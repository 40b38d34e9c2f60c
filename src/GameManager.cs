/*
 * Counts points one at a time and pushes each new total to the score panel. ScoreChecker shows the
 * win panel once the count reaches totalScoreNeeded.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    [Header("General")]
    [SerializeField] WinPanel winPanel;
    [SerializeField] ScorePanel scorePanel;
    [SerializeField] int totalScoreNeeded;
    int currentScore = 0;

    public void AddScore()
    {
        currentScore += 1;
        scorePanel.UpdateScore(currentScore);
    }

    public void ScoreChecker()
    {
        if(currentScore >= totalScoreNeeded)
        {
            winPanel.ShowWinPanel();
        }
    }
}
