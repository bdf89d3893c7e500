/*
 * Places a marker on a pipe that shows the distance as four digit sprites. One marker object is
 * shared through a static field. The first call instantiates it; later calls detach it, reset its
 * transform and reactivate it and its digit children. The shown value is the generated pipe count
 * plus the current pipe count, minus two, times the pipe distance.
 */
using UnityEngine;

public class DistanceGenerator : PipeItemGenerator
{
    [SerializeField] private PipeItem m_distanceItem;
    [SerializeField] private Sprite[] m_numberSprite;
    private static PipeItem m_distanceText;//文字オブジェクト
    private PlayerScript m_player;
    private PipeSystem m_pipeSystem;
    public override void GenerateItem(PipeScript pipe)
    {
        int segment_ = Random.Range(0, pipe.pipe_segment_count_);

        int dir = Random.value > 0.5f ? 1 : -1;
        float currentAngle_ = (segment_ + dir) * (360f / pipe.pipe_segment_count_);

        //オブジェ作成
        var item = InstantiateItem(pipe);

        //座標
        item.DistancePosition(pipe, 0, m_player.transform.GetChild(0).transform.localEulerAngles.x);
    }

    private PipeItem InstantiateItem(PipeScript pipe)
    {
        StartProcess();
        var obje = m_distanceText;
        // Example: generate count 10, pipe count 4, distance 50 gives (10+4-2)×50 = 600, so the
        // digits are 0, 6, 0, 0. Each digit indexes m_numberSprite, so it needs entries for 0 to
        // 9.
        var num = (m_pipeSystem.pipe_generate_count_ + m_pipeSystem.pipe_count_ - 2) * m_pipeSystem.m_pipeDistance;
        var thousand = num / 1000;
        var hundred = (num % 1000) / 100;
        var ten = ((num % 1000) % 100) / 10;
        var one = ((num % 1000) % 100) % 10;
        Transform t = obje.transform.GetChild(0);
        t.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = m_numberSprite[thousand];
        t.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = m_numberSprite[hundred];
        t.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = m_numberSprite[ten];
        t.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = m_numberSprite[one];
        // A zero thousands digit is hidden. StartProcess reactivates every digit on the next call,
        // so it can show again.
        if (thousand == 0)
        {
            t.transform.GetChild(0).gameObject.SetActive(false);
        }

        return obje;
    }

    private void StartProcess()
    {
        m_player = FindObjectOfType<PlayerScript>();
        m_pipeSystem = FindObjectOfType<PipeSystem>();

        if (m_distanceText == null)
        {
            m_distanceText = Instantiate(m_distanceItem);
        }
        else
        {
            // The marker is detached before its transform is zeroed, so DistancePosition later
            // re-parents it from a known pose.
            m_distanceText.transform.parent = null;
            m_distanceText.transform.localPosition = Vector3.zero;
            m_distanceText.transform.localRotation = Quaternion.identity;
            m_distanceText.transform.GetChild(0).localPosition = Vector3.zero;
            m_distanceText.transform.GetChild(0).localRotation = Quaternion.identity;
            m_distanceText.gameObject.SetActive(true);
            m_distanceText.transform.GetChild(0).gameObject.SetActive(true);
            Transform t = m_distanceText.transform.GetChild(0);
            for (int i = 0; i < t.childCount; i++)
            {
                t.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
