/*
 * Tracks life as a float, deadLimit_, capped at its starting value. It is shown by enabling one
 * object of m_stdPlayerParticle, chosen from the whole part of life. Each decrease takes one whole
 * point; each increase adds increaseRate_. Start records the starting life and index, so hits
 * before Start see a cap of 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeScript : MonoBehaviour
{
    [SerializeField] private GameObject[] m_stdPlayerParticle;
    private const int PARTICLE_COUNT = 2;
    private float m_startDeadLimit;//最大ライフ
    [SerializeField] protected float deadLimit_ = 3;//esゲージ
    private ParticleSystem[] m_particles;
    private int m_currentPlayerIndex;
    [SerializeField, Range(0.1f, 1)]
    [Tooltip("Lifeの増加率")]
    private float increaseRate_ = 0.5f;//回復量

    public int CurrenPlayerIndex { get { return m_currentPlayerIndex; } }

    private void PlayerChange()
    {
        // Example: life 2.5 gives index 1. m_stdPlayerParticle needs an entry for each whole life
        // value up to the start.
        int currentIndex = (int)deadLimit_ - 1;

        if (currentIndex != m_currentPlayerIndex)
        {
            m_stdPlayerParticle[m_currentPlayerIndex].gameObject.SetActive(false);
            m_stdPlayerParticle[currentIndex].gameObject.SetActive(true);
            m_currentPlayerIndex = currentIndex;
        }
    }

    protected void DecreaseLife()
    {
        deadLimit_--;

        // Life below 1 or at or below increaseRate_ is treated as death and is set to 0, which
        // avoids an index of -1.
        if (deadLimit_ < 1 || deadLimit_ <= increaseRate_)
        {
            deadLimit_ = 0;
        }
        else
        {
            PlayerChange();
        }
    }

    protected void IncreaseLife()
    {
        deadLimit_ += increaseRate_;
        // Life above the starting value is clamped back to it.
        if (m_startDeadLimit < deadLimit_)
        {
            deadLimit_ = m_startDeadLimit;
        }
        else
        {
            PlayerChange();
        }
    }

    private void Start()
    {
        m_startDeadLimit = deadLimit_;
        m_currentPlayerIndex = (int)m_startDeadLimit - 1;
    }
}
