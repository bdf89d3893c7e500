/*
 * Counts scaled frame time and destroys its object once m_destroyTime seconds have passed. A
 * destroy time of 0 or less never triggers.
 */
using UnityEngine;

public class EnemyDestroy : MonoBehaviour
{
    private float m_timeCount;
    [SerializeField] private float m_destroyTime = 1;

    private void Update()
    {
        if (m_timeCount < m_destroyTime)
        {
            m_timeCount += Time.deltaTime;
            if (m_timeCount >= m_destroyTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
