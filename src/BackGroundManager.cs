/*
 * Crossfades background sprites and darkens the screen at game end. Fade moves the front image's
 * alpha between 0 and 1 in steps of 0.01, rescheduling itself with Invoke. When a fade finishes,
 * the next sprite is loaded into whichever image has just become hidden. GameEndProcess sets
 * IsGameEnd and raises the black overlay's alpha until it reaches m_blackOpcity.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGroundManager : MonoBehaviour
{
    [SerializeField] private Sprite[] m_sprites;
    [SerializeField] private Image m_front;
    [SerializeField] private Image m_back;
    [SerializeField] private Image m_black;
    private int m_currentIndex;
    private bool isGameEnd_;
    [SerializeField] private float m_blackOpcity = 0.8f;
    [SerializeField] private float m_recursiveTime = 3;
    public bool IsGameEnd { get { return isGameEnd_; } }

    private void FrontFadeOut()
    {
        m_front.color = new Color(1, 1, 1, m_front.color.a - 0.01f);
        if (m_front.color.a > 0)
        {
            // The delay scales with the last frame time, e.g. 3 × 0.0167 s ≈ 0.05 s per step at 60
            // fps, so a 100-step fade takes about 5 s.
            Invoke("FrontFadeOut", m_recursiveTime * Time.deltaTime);
        }
        else
        {
            SpriteChange(m_front);
        }
    }
    private void FronFadeIn()
    {
        m_front.color = new Color(1, 1, 1, m_front.color.a + 0.01f);
        if (m_front.color.a < 1)
        {
            Invoke("FronFadeIn", m_recursiveTime * Time.deltaTime);
        }
        else
        {
            SpriteChange(m_back);
        }
    }
    public void Fade()
    {
        // Calls made while the alpha is strictly between 0 and 1 do nothing, so a fade that is
        // running is not restarted.
        if (m_front.color.a <= 0)
        {
            FronFadeIn();
        }
        else if (m_front.color.a >= 1)
        {
            FrontFadeOut();
        }
    }

    private void SpriteChange(Image image)
    {
        image.sprite = m_sprites[m_currentIndex];

        // Wraps the index so the sprites cycle; m_sprites needs at least one entry, or the modulo
        // divides by zero.
        m_currentIndex = (m_currentIndex + 1) % m_sprites.Length;
    }
    private void RecursiveBlackFadeOut()
    {
        m_black.color = new Color(0, 0, 0, m_black.color.a + 0.01f);
        if (m_black.color.a < m_blackOpcity)
        {
            Invoke("RecursiveBlackFadeOut", m_recursiveTime * Time.deltaTime);
        }
    }
    public void GameEndProcess()
    {
        isGameEnd_ = true;
        RecursiveBlackFadeOut();
    }

    private void Awake()
    {
    }
}
