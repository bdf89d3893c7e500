/*
 * Each frame copies the world rotation of the player's first child onto this object's first child,
 * so the text turns with the player's rotating child.
 */
using UnityEngine;

public class DistanceTextController : MonoBehaviour
{
    private PlayerScript m_player;

    private void Start()
    {
        m_player = FindObjectOfType<PlayerScript>();
    }

    private void Update()
    {
        transform.GetChild(0).rotation = m_player.transform.GetChild(0).rotation;
    }
}
