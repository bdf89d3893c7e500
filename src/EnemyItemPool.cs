/*
 * Holds two fixed pools, enemies and enemy rings, built in Awake as deactivated prefab instances.
 * The array lengths come from m_enemyMax and m_enemyRingMax. InstantiateEnemy and
 * InstantiateEnemyRing create nothing: each activates and returns the first inactive entry, or
 * logs and returns null when all are in use. Deactivating a returned object frees its slot.
 */
using UnityEngine;

public class EnemyItemPool : Singleton<EnemyItemPool>
{
    [SerializeField] private int m_enemyMax;
    [SerializeField] private int m_enemyRingMax;
    [SerializeField] private GameObject m_enemyPrefab;
    [SerializeField] private GameObject m_enemyRingPrefab;
    private GameObject[] m_enemys;
    private GameObject[] m_enemyRings;

    /// <summary>
    /// オブジェクトプールEnemyの生成
    /// </summary>
    public void EnemyPool()
    {
        for (int i = 0; i < m_enemys.Length; i++)
        {
            m_enemys[i] = Instantiate(m_enemyPrefab);
            m_enemys[i].SetActive(false);
        }
    }
    /// <summary>
    /// オブジェクトプールEnemyRingの生成
    /// </summary>
    public void EnemyRingPool()
    {
        for (int i = 0; i < m_enemyRings.Length; i++)
        {
            m_enemyRings[i] = Instantiate(m_enemyRingPrefab);
            m_enemyRings[i].SetActive(false);
        }
    }
    public GameObject InstantiateEnemy()
    {
        // Example: with m_enemyMax 3 and entries 0 and 1 active, the call activates and returns
        // entry 2; a fourth call then returns null.
        for (int i = 0; i < m_enemys.Length; i++)
        {
            if (m_enemys[i].activeSelf == false)
            {
                m_enemys[i].SetActive(true);
                return m_enemys[i];
            }
        }
        Debug.Log("未使用Enemy０");
        return null;
    }
    public GameObject InstantiateEnemyRing()
    {
        for (int i = 0; i < m_enemyRings.Length; i++)
        {
            if (m_enemyRings[i].activeSelf == false)
            {
                m_enemyRings[i].SetActive(true);
                return m_enemyRings[i];
            }
        }
        Debug.Log("未使用EnemyRing０");
        return null;
    }

    private  void Awake()
    {
        m_enemys = new GameObject[m_enemyMax];
        m_enemyRings = new GameObject[m_enemyRingMax];
        EnemyPool();
        EnemyRingPool();
    }
}
