/*
 * Controls the player's speed and turns its first child around the pipe. Speed is velocity_ plus
 * acceleration_. Speed changes are queued in m_velocityStates and run one at a time.
 * VeclocityControll starts the front request and sets m_isSpeedChange. The chosen routine steps a
 * value by one every lateTime_ seconds through Wait and SendMessage. On reaching its target it
 * clears the flag and calls VeclocityControll again for the next request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveScript : MonoBehaviour
{
	[SerializeField]private float rotationVelocity_; // 回転速度
	/// <summary>
	/// Range only limits the inspector field; the code changes acceleration_ freely.
	/// </summary>
	[SerializeField][Range(0, 0)]
	private float acceleration_;       // 加速度
	public float currentAccelLimit_;
	[SerializeField][Range(1,100)] private float rotationAccelRate_ = 6;
	private float avatarRotation_;   // アバターの回転軸
	private Transform rotater_;
	private bool isUpLock;
	private bool m_isSpeedChange;
	[SerializeField, Range(0.1f, 1)] private float lateTime_ = 0.1f;
	[SerializeField, Range(0, 40)] private float velocity_ = 5;               //速さ
	[SerializeField] private int accelMaxStep_ = 3;
	[Range(5,100)]
	public float accelLimit_ = 20;
	private List<VelocityState> m_velocityStates = new List<VelocityState>();
	public enum VelocityState
	{
		UP = 0,
		DOWN = 1,
		VELOCITY_ZERO = 2,
		VELOCITY_OVER = 3,
	}
	public float Velocity { get { return velocity_ + acceleration_; } }
	/// <summary>
	/// 速度が上限値Overのにいるか
	/// true:している
	/// false:していない
	/// </summary>
	public bool IsVelocityOver
	{
		get;
		set;
	}
	/// <summary>
	/// 加速などを制御する関数
	/// </summary>
	private void VeclocityControll()
	{
		// A request starts only when no routine is running. One added mid-change waits until the
		// running routine ends and calls back here.
		if(m_velocityStates.Count == 0 || m_isSpeedChange)
		{
			return;
		}
		switch (m_velocityStates[0])
		{
			case VelocityState.UP:
				{
					m_isSpeedChange = true;
					m_velocityStates.RemoveAt(0);
					Accelerate();
				}
				break;
			case VelocityState.DOWN:
				{
					m_isSpeedChange = true;
					m_velocityStates.RemoveAt(0);
					Decelerate();
				}
				break;
			case VelocityState.VELOCITY_OVER:
				{
					m_isSpeedChange = true;
					m_velocityStates.RemoveAt(0);
					Accelerate();
				}
				break;
			case VelocityState.VELOCITY_ZERO:
				{
					m_isSpeedChange = true;
					// VELOCITY_ZERO drops every queued request, so nothing runs after the stop.
					m_velocityStates.Clear();
					SpeedZeroAtSlow();
				}
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// 通常の減速
	/// </summary>
	private void VelocitySlow()
	{
		// Example: velocity_ 5 with lateTime_ 0.1 reaches 0 after five steps, about 0.5 s, and
		// then frees the queue.
		if(velocity_ > 0)
		{
			velocity_--;
			StartCoroutine("Wait", "VelocitySlow");
		}
		else
		{
			m_isSpeedChange = false;
			VeclocityControll();
		}
	}
	/// <summary>
	/// 契機時の減速
	/// </summary>
	private void VelocityOver()
	{
		var over = accelLimit_ / accelMaxStep_;
		if (acceleration_ < currentAccelLimit_+over && isUpLock == false)
		{
			acceleration_++;
			StartCoroutine("Wait", "VelocityOver");
		}
		else if (acceleration_ >= currentAccelLimit_)
		{
			isUpLock = true;
			acceleration_--;
			StartCoroutine("Wait", "VelocityOver");
		}
		else
		{
			isUpLock = false;
			m_isSpeedChange = false;
			VeclocityControll();
		}
	}
	/// <summary>
	/// 一定までの加速
	/// true :ｖelocityOverでさらなるの加速
	/// false :通常の加速
	/// </summary>
	private void Accelerate()
	{
		// Example: accelLimit_ 20, accelMaxStep_ 3 and a cap of 20 give a normal target of 20.
		// With the over flag the target is 20 + 6.67 = 26.67; whole steps reach 27 before the
		// value snaps to 26.67.
		var isVelocityOver = IsVelocityOver ? 1:0;
		if (acceleration_ < currentAccelLimit_+(isVelocityOver * (accelLimit_ / accelMaxStep_)))
		{
			acceleration_++;
			StartCoroutine("Wait", "Accelerate");
		}
		else
		{
			// Snaps to the target and ends the over-boost, so the overshoot lasts until the queued
			// DOWN runs.
			acceleration_ = currentAccelLimit_+(isVelocityOver * (accelLimit_ / accelMaxStep_));
			m_isSpeedChange = false;
			IsVelocityOver = false;
			VeclocityControll();
		}
	}
	/// <summary>
	/// 減速力
	/// </summary>
	private void Decelerate()
	{
		// Whole steps can pass below a fractional gap, e.g. 26.67 steps down to 19.67, so the
		// value is then set to the limit exactly.
		if (acceleration_ > currentAccelLimit_)
		{
			acceleration_--;
			StartCoroutine("Wait", "Decelerate");
		}
		else
		{
			acceleration_ = currentAccelLimit_;
			m_isSpeedChange = false;
			VeclocityControll();
		}
	}
	/// <summary>
	/// 壁に衝突した時の特殊な減速していく処理
	/// </summary>
	private void SpeedZeroAtSlow()
	{
		// Starts lowering velocity_ right away. If there is acceleration, it also sets the limit
		// to 0 and schedules Decelerate, so the two chains step down side by side.
		VelocitySlow();
		if (acceleration_ > 0)
		{
			currentAccelLimit_ = 0;

			StartCoroutine("Wait", "Decelerate");
		}
	}
	/// <summary>
	/// 現在の加速度の上限値を変更する
	/// true:up
	/// false:down
	/// </summary>
	/// <param name="plus"></param>
	public void ChageVelocityLimit(bool plus)
	{
		if (plus)
		{
			// accelLimit_ is cast to int before dividing, so 20 / 3 gives steps of 6. The cap then
			// goes 6, 12, 18 and is clamped to 20.
			currentAccelLimit_ += (int)accelLimit_ / accelMaxStep_;
			if(currentAccelLimit_ > accelLimit_)
			{
				currentAccelLimit_ = (int)accelLimit_;
			}
		}
		else
		{
			// The cap never drops below one step: 20 goes to 14, then 8, then 6, and stays at 6.
			currentAccelLimit_ -= (int)accelLimit_ / accelMaxStep_;
			if (currentAccelLimit_ < (accelLimit_ /accelMaxStep_) )
			{
				currentAccelLimit_ = (int)accelLimit_ / accelMaxStep_;
			}
		}
	}

	IEnumerator Wait(string funcName)
	{
		yield return new WaitForSeconds(lateTime_);
		// SendMessage calls the method named by the string on this object, so the names passed to
		// Wait must match method names.
		SendMessage(funcName);
	}
	public void AddVeclocityControll(VelocityState state)
	{
		m_velocityStates.Add(state);
		VeclocityControll();
	}
	/// <summary>
	/// アバターの回転させる処理
	/// </summary>
	/// <param name="dirX"></param>
	public void UpdateAvatarRotation(float dirX)
	{
		// Example: rotationVelocity_ 90, acceleration_ 6 and rate 6 give 126 degrees per second,
		// times dirX. The result is then wrapped into 0 to 360.
		avatarRotation_ += (rotationVelocity_ + acceleration_*rotationAccelRate_) * Time.deltaTime * dirX;

		if (avatarRotation_ < 0)
		{
			avatarRotation_ += 360;
		}
		else if (avatarRotation_ >= 360)
		{
			avatarRotation_ -= 360;
		}

		// Transformに反映
		rotater_.localRotation = Quaternion.Euler(avatarRotation_, 0, 0);
	}
	/// <summary>
	/// Resets rotation, acceleration and the cap, but not velocity_ or the queue.
	/// </summary>
	public void ParametarClear()
	{
		avatarRotation_ = 0;
		acceleration_ = 0;
		currentAccelLimit_ = 0;
	}
	private void Awake()
	{
		ParametarClear();
		rotater_ = transform.GetChild(0);
	}

}
