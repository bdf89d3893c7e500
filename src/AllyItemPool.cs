/*
 * Keeps two fixed-size pools of hidden objects: ally objects and large PipeItems. Awake sizes both
 * arrays from the serialized maxima and then fills them, so Pool and LargeItemPool index into null
 * arrays if they run first. AllyItemInstantiate and LargeItemInstantiate create nothing; they
 * activate and return the first inactive entry. A slot counts as free only while its object is
 * inactive, so callers give an object back by deactivating it.
 */
using UnityEngine;

public class AllyItemPool : Singleton<AllyItemPool>
{
    [SerializeField] private int m_allyMax;
    [SerializeField] private int m_largeItemMax;
    [SerializeField] private GameObject m_ally;
    [SerializeField] private PipeItem m_largeItem;
    private GameObject[] m_allItems;
    private PipeItem[] m_largeItems;

    /// <summary>
    /// オブジェクトプールAllyの生成
    /// </summary>
    public void Pool()
    {
        for (int i = 0; i < m_allyMax; i++)
        {
            m_allItems[i] = Instantiate(m_ally);
            m_allItems[i].SetActive(false);
        }
    }
    /// <summary>
    /// オブジェクトプールLargeItemの生成
    /// </summary>
    public void LargeItemPool()
    {
        for (int i = 0; i < m_largeItemMax; i++)
        {
            m_largeItems[i] = Instantiate(m_largeItem);
            m_largeItems[i].gameObject.SetActive(false);
        }
    }
    public GameObject AllyItemInstantiate()
    {
        // The scan starts at index 0, so the lowest free slot is reused first. When every slot is
        // active the caller gets null.
        for (int i = 0; i < m_allyMax; i++)
        {
            if (m_allItems[i].gameObject.activeSelf == false)
            {
                m_allItems[i].SetActive(true);
                return m_allItems[i];
            }
        }
        Debug.Log("使用できるLargeItemがありません");

        return null;
    }
    public PipeItem LargeItemInstantiate()
    {
        for (int i = 0; i < m_largeItemMax; i++)
        {
            if (m_largeItems[i].gameObject.activeSelf == false)
            {
                m_largeItems[i].gameObject.SetActive(true);
                return m_largeItems[i];
            }
        }
        Debug.Log("使用できるLargeItemがありません");

        return null;
    }
    private void Awake()
    {
        m_allItems = new GameObject[m_allyMax];
        m_largeItems = new PipeItem[m_largeItemMax];
        Pool();
        LargeItemPool();
    }
}
