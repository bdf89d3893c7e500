/*
 * Base type for generators that place items on a pipe. LEVEL_DATA lists the generators for each
 * level, and each one implements GenerateItem.
 */
using UnityEngine;

public abstract class PipeItemGenerator : MonoBehaviour
{
    /// <summary>
    /// パイプに配置する
    /// </summary>
    public abstract void GenerateItem(PipeScript pipe);
}
