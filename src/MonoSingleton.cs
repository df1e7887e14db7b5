using UnityEngine;

/// <summary>
/// One component per type: Inst is the scene's instance, or a new GameObject carrying T when the
/// scene has none. Awake calls Construct and OnDestroy calls Release.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T inst;

    public static T Inst
    {
        get
        {
            if (inst == null)
            {
                inst = FindObjectOfType<T>();
                if (inst == null)
                    inst = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return inst;
        }
    }

    protected virtual void Awake()
    {
        if (inst == null) inst = this as T;
        Construct();
    }

    protected virtual void OnDestroy()
    {
        Release();
    }

    protected abstract void Construct();
    protected abstract void Release();
}
