/*
 * Moves the player by turning the pipe system instead of the player. Each frame PipeSystemRotate
 * turns velocity into degrees about the pipe system's Z axis. Once the current pipe's curve angle
 * is passed, the next pipe is taken from the pipe system and the leftover is carried into it,
 * while the world transform is rolled about X by that pipe's relative rotation so the new pipe
 * lines up. Update then reads input and turns the avatar.
 */
using UnityEngine;

[RequireComponent(typeof(InputScript))]
public class PlayerScript : MonoBehaviour
{
    [SerializeField] private Avater avatar_;    // プレイヤの姿
    /// パイプ移動量
    private float distance_traveled_;           // プレイヤの走行距離：初期位置０
    private float delta_to_rotation_;
    private float system_rotation_; //プレイヤー本体回転
    private float world_rotation_;  //PipeSystemの親の回転
    private Transform world_;
    private Transform rotater_;
    private PipeScript current_pipe_;
    private MoveScript moveController_;

    private InputScript inputScript_;

    public PipeSystem pipe_system_;
    public LevelManager levelManager_;

    public MoveScript MoveController
    {
        get
        {
            return moveController_;
        }
    }
    public Avater MainAvater
    {
        get
        {
            return avatar_;
        }
    }
    public float DitanceTraveled
    {
        get
        {
            return distance_traveled_;
        }
    }

    private void SetupCurrentPipe()
    {
        // Degrees of curve per unit of distance: CurveRadius 4 gives 360 / 25.13 ≈ 14.3.
        delta_to_rotation_ = 360f / (2f * Mathf.PI * current_pipe_.CurveRadius);
        rotater_ = transform.GetChild(0);

        world_rotation_ += current_pipe_.RelativeRotation;
        // Keeps world_rotation_ in [0, 360) as long as each relative rotation stays within one
        // turn.
        if (world_rotation_ < 0f)
        {
            world_rotation_ += 360f;
        }
        else if (world_rotation_ >= 360f)
        {
            world_rotation_ -= 360f;
        }
        world_.localRotation = Quaternion.Euler(world_rotation_, 0f, 0f);
    }

    public void Die()
    {
        distance_traveled_ +=
                (pipe_system_.m_pipeDistance / current_pipe_.CurveAngle) *
                pipe_system_.gameObject.transform.localEulerAngles.z;
        levelManager_.isStart_ = false;
    }

    private void PipeSystemRotate()
    {
        float t = moveController_.Velocity * Time.deltaTime;

        system_rotation_ += t * delta_to_rotation_; //パイプシステムの傾きを足していく

        pipe_system_.transform.localRotation = Quaternion.Euler
            (0f, 0f, system_rotation_);

        //カーブを超えたら
        if (system_rotation_ >= current_pipe_.CurveAngle)
        {

            // The overshoot is turned back into distance at the old pipe's rate, then into degrees
            // at the new pipe's rate; only one pipe change can happen per frame.
            t = (system_rotation_ - current_pipe_.CurveAngle) /
                delta_to_rotation_;

            current_pipe_ = pipe_system_.SetupNextPipe();  //パイプの設定

            SetupCurrentPipe();        //現在のパイプを設定

            system_rotation_ = t * delta_to_rotation_;//新しいパイプシステムの時間を積む
        }
        pipe_system_.transform.localRotation = Quaternion.Euler
            (0f, 0f, system_rotation_);

    }

    private void Awake()
    {
        inputScript_ = GetComponent<InputScript>();
        moveController_ = GetComponent<MoveScript>();

        // world_ has to be found before SetupCurrentPipe, because that method rotates it.
        world_ = pipe_system_.transform.parent;
        current_pipe_ = pipe_system_.SetupFirstPipe();
        SetupCurrentPipe();
    }

    private void Update()
    {
        PipeSystemRotate();
        // Recomputed every frame at m_pipeDistance per generated piece, e.g. 7 pieces of 10 give 70.
        distance_traveled_ = pipe_system_.pipe_generate_count_ * pipe_system_.m_pipeDistance;

        inputScript_.DividePerPlatform();

        moveController_.UpdateAvatarRotation(inputScript_.inputDirX_);
    }
}
