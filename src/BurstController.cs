/*
 * On Start, emits maxParticles from its ParticleSystem at once, with a sideways force of minus
 * half the player's current speed. It then counts frame time and destroys its object after one
 * startLifetime.
 */
using UnityEngine;

public class BurstController : MonoBehaviour
{
	private PlayerScript m_player;
	private float m_deathCount;
	public float m_timeCount;

	private void BurstStart()
	{
		var forceOverLifetime = GetComponent<ParticleSystem>().forceOverLifetime;
		forceOverLifetime.x = new ParticleSystem.MinMaxCurve(-m_player.MoveController.Velocity / 2);
		GetComponent<ParticleSystem>().Emit(GetComponent<ParticleSystem>().main.maxParticles);
		m_deathCount = GetComponent<ParticleSystem>().main.startLifetime.constant;
	}
    private void Start()
    {
		m_player = FindObjectOfType<PlayerScript>();
		BurstStart();
    }
    private void Update()
	{
		// If the lifetime is 0 or less the count never starts, so the object is not destroyed
		// here.
		if (m_timeCount < m_deathCount)
		{
			m_timeCount += Time.deltaTime;
			if(m_timeCount >= m_deathCount)
			{
				m_timeCount = 0;
				m_deathCount = -1;
				Destroy(gameObject);
			}
		}
	}
}
