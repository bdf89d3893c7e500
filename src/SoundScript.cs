using UnityEngine;

/// <summary>
/// 効果音を鳴らす。0:スタート 1:味方 2:敵
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundScript : MonoBehaviour
{
    [SerializeField] private AudioClip[] m_clips;
    private AudioSource m_audio;

    public void SoundPlay(int index)
    {
        m_audio.PlayOneShot(m_clips[index]);
    }

    private void Awake()
    {
        m_audio = GetComponent<AudioSource>();
    }
}
