/*
 * On start, sets this renderer's material _BaseColor to white with the inspector alpha.
 */
using UnityEngine;


public class ShaderController : MonoBehaviour
{
    [SerializeField] float alpha = 1f;

    void Start()
    {
        GetComponent<Renderer>().material.SetColor("_BaseColor", new Color(1f, 1f, 1f, alpha));
    }
}
