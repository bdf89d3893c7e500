using UnityEngine;

/// <summary>
/// Keeps the chain of tube pieces. The player stands at the start of pipes_[1]; when it passes the
/// end, the piece behind is rebuilt as the new front.
/// </summary>
public class PipeSystem : MonoBehaviour
{
    [SerializeField] private PipeScript m_pipePrefab;
    public int pipe_count_ = 5;
    public int m_pipeDistance = 10;         //パイプ１個分の距離
    public int m_textPipeCount = 10;        //距離表示の間隔(パイプ数)
    public int pipe_generate_count_;        //通過したパイプ数
    private PipeScript[] pipes_;
    private LevelManager levelManager_;
    private int m_emptyCount;

    /// <summary>
    /// Re-bases the chain on pipes_[1] and places this object so that the start of its curve is
    /// at the player.
    /// </summary>
    public PipeScript SetupFirstPipe()
    {
        AlignWithOrigin();
        transform.localPosition = new Vector3(0f, -pipes_[1].CurveRadius);
        return pipes_[1];
    }

    public PipeScript SetupNextPipe()
    {
        // 後ろのパイプを先頭へ回す
        PipeScript pipe = pipes_[0];
        for (int i = 1; i < pipes_.Length; i++)
        {
            pipes_[i - 1] = pipes_[i];
        }
        pipes_[pipes_.Length - 1] = pipe;

        pipe.AlignWith(pipes_[pipes_.Length - 2]);
        pipe_generate_count_++;
        GeneratePipe(pipe);
        return SetupFirstPipe();
    }

    /// <summary>
    /// Re-bases the chain so that pipes_[1] sits at this object's origin, keeping every piece's
    /// world pose.
    /// </summary>
    private void AlignWithOrigin()
    {
        Transform origin = pipes_[1].transform;
        for (int i = 0; i < pipes_.Length; i++)
        {
            if (i != 1) pipes_[i].transform.SetParent(origin);
        }
        origin.localPosition = Vector3.zero;
        origin.localRotation = Quaternion.identity;
        for (int i = 0; i < pipes_.Length; i++)
        {
            if (i != 1) pipes_[i].transform.SetParent(transform);
        }
    }

    /// <summary>
    /// 距離表示が優先、次にレベルの空パイプ、その後レベルのアイテム
    /// </summary>
    private void GeneratePipe(PipeScript pipe)
    {
        int level = (int)levelManager_.CurrentLevel;
        if (levelManager_.m_isShowDistance)
        {
            levelManager_.m_isShowDistance = false;
            pipe.Generate(true, (int)LEVEL.DISTANCE);
        }
        else if (m_emptyCount < levelManager_.level_data_[level].empty_count_)
        {
            m_emptyCount++;
            pipe.Generate(false);
        }
        else
        {
            m_emptyCount = 0;
            pipe.Generate(true, level);
        }
    }

    private void Awake()
    {
        levelManager_ = FindObjectOfType<LevelManager>();
        pipes_ = new PipeScript[pipe_count_];
        for (int i = 0; i < pipes_.Length; i++)
        {
            pipes_[i] = Instantiate(m_pipePrefab);
            pipes_[i].transform.SetParent(transform, false);
            pipes_[i].Generate(false);
            if (i > 0)
            {
                pipes_[i].AlignWith(pipes_[i - 1]);
            }
        }
    }
}
