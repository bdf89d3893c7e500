/*
 * Turns input into one horizontal value, inputDirX_, in the range -1 to 1. DividePerPlatform picks
 * the source. In the Windows editor it uses the keyboard axis when no touch is down and touch
 * otherwise. On Android and iPhone it uses touch only while a finger is down, and other platforms
 * leave the value as it was. TouchPhoneController is a separate scheme that steers by which half
 * of the screen is touched.
 */
using UnityEngine;

public class InputScript : MonoBehaviour
{
    [HideInInspector]
    public float inputDirX_; // フリック量
    [SerializeField] private float touchAddmissible_ = 0.5f;
    public float TouchAddmissible { get { return touchAddmissible_; } }


    /// <summary>
    /// エディタでのキーボード入力
    /// </summary>
    public void WebEditerControll()
    {
        Vector3 tempDir = new Vector3((Input.GetAxis("Horizontal")), 0, 0);
        inputDirX_ = tempDir.x;
    }

    /// <summary>
    /// かなにかのタッチ入力
    /// </summary>
    public void PhoneControll()
    {
        // The outer check admits Stationary, but only Moved changes the value, so a finger held
        // still keeps the last direction.
        if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Horizontal moves within ±touchAddmissible_ pixels are ignored. Larger ones store
                // the x of the normalized delta, so a (3,4) swipe gives 0.6, not 1.
                if (Input.GetTouch(0).deltaPosition.x > touchAddmissible_ ||
                Input.GetTouch(0).deltaPosition.x < -touchAddmissible_)
                {
                    inputDirX_ = Vector3.Normalize(Input.GetTouch(0).deltaPosition).x;
                }
            }
        }
        if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            inputDirX_ = 0f;
        }
    }

    public void TouchPhoneController()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began ||
                Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                // A touch at exactly half the screen width counts as left, because the second test
                // uses <=.
                if (Input.GetTouch(0).position.x > Screen.width / 2f)
                {
                    inputDirX_ = 1;
                }
                if (Input.GetTouch(0).position.x <= Screen.width / 2f)
                {
                    inputDirX_ = -1;
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                inputDirX_ = 0f;
            }
        }
    }

    public void DividePerPlatform()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.touchCount == 0)
            {
                WebEditerControll();
            }
            else
            {
                PhoneControll();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // PhoneControll reads GetTouch(0), so it runs only when a touch exists.
            if (Input.touchCount > 0)
            {
                PhoneControll();
            }
        }
    }

}
