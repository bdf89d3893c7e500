/*
 * Handles the player avatar's trigger hits. An enemy hit lowers life through LifeScript, lowers
 * the speed cap and queues a slowdown on the player's MoveScript. Any other hit raises life and
 * queues a speed-up. When life reaches zero, GameEndProcess hides the first four children, calls
 * Die, writes the distance travelled as the score, queues a stop and starts the background's end
 * fade. isCool_ ignores further hits until the CoolEnd coroutine clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Avater : LifeScript
{
	[SerializeField] private ScoreScript score_;
	[SerializeField] private GameObject m_allyCollisionEffect;
	[SerializeField] private GameObject m_enemyCollisionEffect;
	[SerializeField] private SoundScript sound_;
	private float coolTimeCount_;
	private bool is_burst_;
	public  bool isCool_;
    private PlayerScript player_;

	public bool PlayGameFlag { get; set; }
	public bool IsBurst { get { return is_burst_; } }

    private BackGroundManager backGroundManager_;
    private float death_count_down_ = -1;
    private bool playGameFlg = true;

    public VibrationScript vib;

    /// <summary>
    /// ゲーム関連のスクリプトを全て止める
    /// </summary>
    private void GameEndProcess()
	{
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(false);
		player_.Die();
        score_.WriteScore((int)player_.DitanceTraveled);
        SetPlayGameFlg(false);
        player_.MoveController.AddVeclocityControll(MoveScript.VelocityState.VELOCITY_ZERO);
        backGroundManager_.GameEndProcess();
    }

	/// <summary>
	/// ゲームオーバーにする
	/// true :ゲームオーバー
	/// false: ゲームオーバーではない
	/// </summary>
	/// <param name="other"></param>
	/// <returns></returns>
	private bool ItemJudge(Collider other)
	{
		// Only the "Enemy" tag is lethal; "Ally" and any other tag return false, so an untagged
		// collider counts as a pickup.
		if (other.tag == "Enemy")
		{
			return true;
		}
		else if(other.tag == "Ally")
		{
			return false;
		}
		return false;
	}

	private void ExplosionEffect(bool deadJudge)
	{
		if(deadJudge)
		{
				// During a burst the particle effect is skipped but the sound still plays.
				if (!is_burst_)
				{
					Instantiate(m_enemyCollisionEffect, transform.GetChild(1).position, Quaternion.identity,transform.parent);
				}
				sound_.SoundPlay(2);
			
		}
		else
		{
				if (!is_burst_)
				{
					Instantiate(m_allyCollisionEffect, transform.GetChild(1).position, transform.GetChild(1).rotation,transform.GetChild(1).parent);
				}
				sound_.SoundPlay(1);
		}
	}

    public void SetPlayGameFlg(bool flg)
    {
        playGameFlg = flg;
    }

    public bool GetPlayGameFlg()
    {
        return playGameFlg;
    }

    private void Awake()
	{
		backGroundManager_ = FindObjectOfType<BackGroundManager>();
		player_ = transform.root.GetComponent<PlayerScript>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (isCool_)
			return;

		bool deadJudge = ItemJudge(other);
		
		if (deadJudge)//爆発タグ
		{
			DecreaseLife();
            vib.SwitchingConfig();

            // The cap is lowered before DOWN is queued, so Decelerate steps toward the reduced
            // limit.
            player_.MoveController.ChageVelocityLimit(false);
			player_.MoveController.AddVeclocityControll(MoveScript.VelocityState.DOWN);
			// DecreaseLife sets life to exactly 0 once it drops below 1, so this fires on the hit
			// that ends the game.
			if (deadLimit_ <= 0) 
			{
				GameEndProcess();
			}
		}
		else//通常タグ
		{
			IncreaseLife();

			// At the cap, the hit sets IsVelocityOver and queues VELOCITY_OVER then DOWN, giving a
			// brief boost past the cap and then a return to it. Below the cap, the cap rises one
			// step and UP accelerates to it.
			if (player_.MoveController.accelLimit_ == player_.MoveController.currentAccelLimit_)
			{
				player_.MoveController.IsVelocityOver = true;
				player_.MoveController.AddVeclocityControll(MoveScript.VelocityState.VELOCITY_OVER);
				player_.MoveController.AddVeclocityControll(MoveScript.VelocityState.DOWN);
			}
			else if (player_.MoveController.accelLimit_ > player_.MoveController.currentAccelLimit_)
			{
				player_.MoveController.ChageVelocityLimit(true);
				player_.MoveController.AddVeclocityControll(MoveScript.VelocityState.UP);
			}
		}
		ExplosionEffect(deadJudge);
		// CoolEnd yields a single frame, so other triggers in this same frame are ignored.
		isCool_ = true;
		StartCoroutine("CoolEnd");
	}
	IEnumerator CoolEnd()
	{
		yield return null;
		isCool_ = false;
	}
}
