using UnityEngine;

/// <summary>
/// 設定がオンのとき端末を振動させる
/// </summary>
public class VibrationScript : MonoBehaviour
{
    [SerializeField] private bool m_isVibration = true;

    public void SwitchingConfig()
    {
        if (m_isVibration)
        {
            Handheld.Vibrate();
        }
    }
}
