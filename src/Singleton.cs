/*
 * A generic base that makes one component of type T reachable through Instance. If nothing is
 * registered yet, Instance searches the scene and logs a warning when it finds nothing. Awake
 * registers the first instance, and any later duplicate removes its own component.
 */
using UnityEngine;

/// Singleton Class
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    //静的なインスタン
    private static T instance_;

    /// The instance.
    public static T Instance
    {
        get
        {
            if (Singleton<T>.instance_ == null)
            {
                //シーン上に存在しているか検索
                Singleton<T>.instance_ = (T)FindObjectOfType(typeof(T));
                if (Singleton<T>.instance_ == null)
                {
                    Debug.LogWarning(typeof(T) + " is nothing");
                }
            }
            return Singleton<T>.instance_;
        }
    }

    protected virtual void Awake()
    {
        // 他のGameObjectにアタッチされているか調べる
        // アタッチされている場合は破棄する。
        CheckInstance();
    }

    // このクラスのインスタンスが生成されているか確認
    protected bool CheckInstance()
    {
        // インスタンスが生成されていなかった場合
        if (Singleton<T>.instance_ == null)
        {
            //状態を更新
            Singleton<T>.instance_ = (T)this;
            return true;
        }
        // インスタンスが生成されていた場合
        else if (Singleton<T>.Instance == this)
        {
            return true;
        }
        // どちらでもなければ、このコンポーネントを破棄
        Destroy(this);
        return false;
    }
}
