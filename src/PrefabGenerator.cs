/*
 * Fills a pipe with one column per pattern prefab. For each column a large item is taken from the
 * ally pool, and its first child is filled with pooled enemy and ally objects, one for each prefab
 * child tagged Enemy or Ally, copying that child's local transform and animator controller. The
 * filled item is then placed at a position along the curve and an angle around the tube. The
 * starting angle is either random or carried on from the last call through the static m_prev,
 * which every PrefabGenerator shares.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 決められたプレハブを中に配置する
/// </summary>
public class PrefabGenerator : PipeItemGenerator
{
    [SerializeField, Tooltip("ここに作ったプレハブを入れる")]
    private GameObject[] m_paturnPrefab;

    [SerializeField, Tooltip("１パイプの分割数。m_stepSkipCountの合計値は必ずこれ以下にする")]
    private int m_angleSplitNum = 10;

    [SerializeField, Tooltip("次に置くまでに何個Skipさせるか。Skipさせたい数 +1を入力。 Skipさせないときは１")]
    private int[] m_stepSkipCount;

    [SerializeField, Range(0, 1), Tooltip("Spiralにする → １ しない → ０")]
    private int m_isSpriral;

    [SerializeField, Range(-1, 1)]
    private int m_direction = 1;

    [SerializeField, Range(0, 1), Tooltip("プレハブを回転させるか → １ しない → ０")]
    private int m_isStepRotate;

    [SerializeField, Range(1, 4.5F), Tooltip("横にどれくらいずらすかの倍率")]
    private float m_stepRate = 4.5F;

    [SerializeField, Tooltip("プレハブを回転させる際何度回転させるか")]
    private float m_stepRotate = 45F;

    private int m_itemCalumLength;

    private List<GameObject> m_itemList;

    [SerializeField]
    private bool m_isStartLock;

    [SerializeField, Range(0, 100)]
    private int m_start;


    /// <summary>
    /// Shared by every PrefabGenerator, so a locked generator continues from wherever the last
    /// generator of any kind of this class stopped.
    /// </summary>
    private static float m_prev = 0;

    public override void GenerateItem(PipeScript pipe)
    {
        m_itemCalumLength = m_paturnPrefab.Length;

        CheckInspector();

        float currentY = 0;   //一段目
        float direction = 0;  //方向

        float angleStep = pipe.CurveAngle / m_angleSplitNum;                                        //パイプ一個にかかるための角度

        if (m_isStartLock)
        {
            // With m_direction 0 a locked generator keeps every column on the same angle.
            currentY = Mathf.Round(m_prev);
            direction = m_direction;
        }
        else
        {
            // The 0.5 shifts the start half a segment before the step-rate scaling.
            currentY = Random.Range(0, pipe.pipe_segment_count_) + 0.5f; //スタートを指定
            direction = Random.value < 0.5f ? 1 : -1;
        }


        for (int i = 0; i < m_itemCalumLength; i++)
        {
            PipeItem pipeItem = SelectInstatiate(pipe, i);  //プレハブ作製
            if (pipeItem == null)
            {
                continue;
            }

            // With m_stepRate 4.5, currentY 3.5, i 2, spiral 1, direction 1 and 100 segments: 4.5
            // × 5.5 × 3.6 = 89.1°.
            float angle = m_stepRate * ((currentY) + (i * m_isSpriral) * (direction)) * (360f / pipe.pipe_segment_count_);

            if (m_isStepRotate == 1)
            {
                // This replaces the spiral angle, e.g. 45° gives 0°, 45°, 90° for columns 0, 1, 2.
                angle = (i) * m_stepRotate;
            }

            // m_stepSkipCount is read at index i, so it needs at least one entry per prefab; with
            // curve angle 60 and 10 splits, i 2 with skip 2 sits at 24°.
            pipeItem.Position(pipe, i * m_stepSkipCount[i] * angleStep, angle);
        }

        // Mathf.Round rounds halves to even, so 3 columns from 3.5 store 6.5 and the next locked
        // start is 6.
        m_prev = m_itemCalumLength + currentY;
    }

    private void CheckInspector()
    {
        int nums = 0;
        for (int i = 0; i < m_stepSkipCount.Length; i++)
        {
            nums += m_stepSkipCount[i];
        }

        // This only logs an error; generation still goes on.
        if (nums > m_angleSplitNum)
        {
            Debug.LogError("m_stepSkipCount配列の合計値がm_angleSplitNumを上回っています");
        }
    }

    private PipeItem SelectInstatiate(PipeScript pipe, int itemIndex)
    {

        m_itemList = new List<GameObject>();

        PipeItem allyItem = Singleton<AllyItemPool>.Instance.LargeItemInstantiate();
        if (allyItem == null)
        {
            Debug.Log("Large Itemが足りません。GameControllerを確認してください");
            // Returning null makes GenerateItem skip this column.
            return null;
        }
        Transform allyItemNormal = allyItem.gameObject.transform.GetChild(0);
        allyItemNormal.transform.SetParent(allyItem.transform);

        GameObject selectItem = null;

        Animator animator = null;    //プレハブのアニメータを格納
        Animator itemAnimator = null;   //処理を行ったプレハブのアニメータを格納

        //いるオブジェクトを召喚
        for (int i = 0; i < m_paturnPrefab[itemIndex].transform.childCount; i++)
        {
            selectItem = null;
            // Children with any other tag, or whose pool returns null, are left out.
            if (m_paturnPrefab[itemIndex].transform.GetChild(i).gameObject.tag == "Enemy")
            {
                selectItem = Singleton<EnemyItemPool>.Instance.InstantiateEnemy();
            }
            else if (m_paturnPrefab[itemIndex].transform.GetChild(i).gameObject.tag == "Ally")
            {
                selectItem = Singleton<AllyItemPool>.Instance.AllyItemInstantiate();
            }

            if (selectItem != null)
            {

                animator = m_paturnPrefab[itemIndex].transform.GetChild(i).GetComponent<Animator>();  //プレハブのアニメーターを取得

                //召喚したオブジェクト
                m_itemList.Add(selectItem);
                m_itemList[m_itemList.Count - 1].transform.SetParent(allyItemNormal.transform);
                m_itemList[m_itemList.Count - 1].transform.localPosition = m_paturnPrefab[itemIndex].transform.GetChild(i).transform.localPosition;
                m_itemList[m_itemList.Count - 1].transform.localRotation = m_paturnPrefab[itemIndex].transform.GetChild(i).transform.localRotation;
                m_itemList[m_itemList.Count - 1].transform.localScale = m_paturnPrefab[itemIndex].transform.GetChild(i).transform.localScale;


                itemAnimator = m_itemList[m_itemList.Count - 1].GetComponent<Animator>();  //処理を行ったオブジェクトのアニメーターを取得

                if (animator != null && itemAnimator != null)
                {
                    m_itemList[m_itemList.Count - 1].GetComponent<Animator>().runtimeAnimatorController = animator.runtimeAnimatorController;
                }

            }

        }




        // Clear only drops the list's references; the placed objects stay under the item.
        m_itemList.Clear();


        return allyItem;

    }
}
