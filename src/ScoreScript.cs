using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲームオーバー時にスコアを表示する
/// </summary>
public class ScoreScript : MonoBehaviour
{
    [SerializeField] private Text m_scoreText;

    public void WriteScore(int score)
    {
        m_scoreText.text = score.ToString();
    }
}
