/*
 * Displays the score as text, starting at "0" in Awake and replaced by each UpdateScore call.
 */
using UnityEngine;
using TMPro;

public class ScorePanel : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] TextMeshProUGUI scoreText;

    public void UpdateScore(int score)
    {
        scoreText.text = score.ToString();
    }

    void Awake()
    {
        scoreText.text = "0";
    }
}
