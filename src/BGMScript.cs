/*
 * Sets the AudioSource on this GameObject to loop; BGMPlay starts it and BGMStop pauses it.
 */
using UnityEngine;

public class BGMScript : MonoBehaviour
{
    private AudioSource music;

    private void Awake()
    {
        music = this.gameObject.GetComponent<AudioSource>();
        music.loop = true;
    }

    public void BGMPlay()
    {
        music.Play();
    }

    public void BGMStop()
    {
        music.Pause();
    }
}
