/*
 * Places m_ringCount pooled rings evenly along the pipe's curve, each one pipe segment further
 * around the tube in a random direction, so the rings form a short spiral. Each ring sits at the
 * origin of a pooled large item's first child.
 */
using UnityEngine;

/// <summary>
/// パイプを輪切りのターゲットを作る
/// </summary>
public class RingPlacer : PipeItemGenerator
{

    [SerializeField]
    private Animator m_rotateAnimator;

    [SerializeField]
    private bool m_isRotate;

    [SerializeField, Range(0.1F, 1F)]
    private float m_ringScale = 1F;

    [SerializeField]
    private int m_ringCount = 3;

    public override void GenerateItem(PipeScript pipe)
    {

        // 横
        int currentY = Random.Range(0, pipe.pipe_segment_count_);  //コイン全体の横
        int direction = Random.value > 0.5f ? 1 : -1;

        float angleStep = pipe.CurveAngle / m_ringCount;


        for (int i = 0; i < m_ringCount; i++)
        {
            // With curve angle 60 and 3 rings, they sit at 0, 20 and 40; with currentY 10,
            // direction -1 and 100 segments, their angles are 36°, 32.4° and 28.8°.
            float angle = (currentY + (i * direction)) * (360f / pipe.pipe_segment_count_);
            PipeItem pipeItem = BulidItem();
            pipeItem.Position(pipe, i * angleStep, angle);
        }


    }


    private PipeItem BulidItem()
    {
        GameObject ring = Singleton<EnemyItemPool>.Instance.InstantiateEnemyRing();
        PipeItem largeItem = Singleton<AllyItemPool>.Instance.LargeItemInstantiate();

        GameObject normal = largeItem.transform.GetChild(0).gameObject;
        ring.transform.SetParent(normal.transform);
        // Scaled evenly on all axes; the optional rotation comes from copying the controller of
        // the assigned animator.
        ring.transform.localScale = new Vector3(m_ringScale, m_ringScale, m_ringScale);
        ring.transform.localPosition = Vector3.zero;
        ring.transform.localRotation = Quaternion.identity;

        if (m_isRotate)
        {
            ring.GetComponent<Animator>().runtimeAnimatorController = m_rotateAnimator.runtimeAnimatorController;
        }

        return largeItem;
    }


}
