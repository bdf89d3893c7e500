/*
 * Moves through levels based on play time and pipe count. Each LEVEL value indexes level_data_,
 * whose entry gives a time limit and the next level. When time_count_ passes that limit, the
 * manager switches level and fades the background. It also sets m_isShowDistance at pipe-count
 * thresholds. After GameStart it stops time when the application is paused.
 */
using System;
using UnityEngine;
/// <summary>
/// レベルの種類。LevelManager.level_data_の添字になる
/// </summary>
public enum LEVEL
{
	LEVEL1,
	LEVEL2,
	LEVEL3,
	LEVEL4,
	LEVEL5,
	LEVEL_EX,
	DISTANCE,//距離表示のジェネレータ
}

[Serializable]
public class LEVEL_DATA
{
	[TooltipAttribute("空チューブの個数")] [Range(0, 5)] public int empty_count_;
	[TooltipAttribute("ジェネレータの選択(配置の種類)")] public PipeItemGenerator[] itemGenerator_;
	public float m_changeBorderTime;

	public LEVEL m_nextLevel = LEVEL.LEVEL_EX;
}

public class LevelManager : MonoBehaviour
{
	[SerializeField][Tooltip("Cameraの中にある")] private BackGroundManager backGroundManager_;
	[SerializeField] private PlayerScript playerScript_;
	[SerializeField] private GameObject pause_;
	private float time_count_;
	private float m_prevPipeCount;
	private float m_prevTime;
	public bool isStart_;

	public LEVEL current_level_ = LEVEL.LEVEL1;
	/// <summary>
	/// Seven entries, one per LEVEL value including DISTANCE.
	/// </summary>
	public LEVEL_DATA[] level_data_ = new LEVEL_DATA[7];
	public LEVEL CurrentLevel { get { return current_level_; } }
	public bool m_isShowDistance;
	private void LevelChanger(LEVEL nextLevel)
	{
		current_level_ = nextLevel;
	}

	public void GameStart()
	{
		isStart_ = true;
		// Raises the speed cap one step and queues UP, so the player accelerates from rest.
		playerScript_.MoveController.ChageVelocityLimit(true);
		playerScript_.MoveController.AddVeclocityControll(MoveScript.VelocityState.UP);
	}
	private void Awake()
	{
		Application.targetFrameRate = 60;
	}
	private void Update()
	{
		var distanceCount = playerScript_.pipe_system_.m_textPipeCount - playerScript_.pipe_system_.pipe_count_ + 1;//一週間の距離と同形表示
		if (isStart_ && backGroundManager_.IsGameEnd == false)
		{
			time_count_ += Time.deltaTime;//計測での時間
		}

		// Example: m_textPipeCount 10 and pipe_count_ 4 give distanceCount 7. The first flag comes
		// at generate count 7, then the threshold grows by 10 each time, to 17, 27 and so on. No
		// flag is set while the distance travelled is 0.
		if (playerScript_.pipe_system_.pipe_generate_count_ % (distanceCount + m_prevPipeCount) == 0 && playerScript_.DitanceTraveled != 0)
		{
			m_prevPipeCount += playerScript_.pipe_system_.m_textPipeCount;
			m_isShowDistance = true;
		}
		else if (level_data_[(int)current_level_].m_changeBorderTime < time_count_)
		{
			// Leaving another level saves its time and restarts the timer, and leaving the DISTANCE
			// level restores the saved time.
			if (current_level_ != LEVEL.DISTANCE)
			{
				m_prevTime = time_count_;
				time_count_ = 0;
			}
			else
			{
				time_count_ = m_prevTime;
			}
			// The next level is read from the entry being left, so the order is set per entry in
			// level_data_.
			LevelChanger(level_data_[(int)current_level_].m_nextLevel);
			backGroundManager_.Fade();
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Pausing stops time. On resume the pause object is shown, and time stays stopped until
		// PauseButton sets timeScale back to 1.
		if(pauseStatus&&isStart_==true)	
		{
			Time.timeScale = 0;//時間を止める
		}
		else if(isStart_==true)
		{
			pause_.SetActive(true);
		}
	}
}
