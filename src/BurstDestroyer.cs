/*
 * Uses Start as a coroutine to destroy its object m_destroyTime seconds after it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BurstDestroyer : MonoBehaviour
{
    [SerializeField] private float m_destroyTime = 1;
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(m_destroyTime);

        Destroy(gameObject);
    }
}
