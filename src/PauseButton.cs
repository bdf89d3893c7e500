/*
 * Resumes play by setting timeScale to 1 and hiding the button's parent object.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    void Start()
    {
    }

    public void ClickButton()
    {
        Time.timeScale = 1;//時間再生
        transform.parent.gameObject.SetActive(false);//ボタン削除
    }
}
