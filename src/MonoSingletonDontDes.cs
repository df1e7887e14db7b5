/*
 * Gives each component type T one instance, created lazily on its own GameObject named after T the
 * first time Instance, Inst or InstAC is read. That object is marked to survive scene loads and is
 * parented under a holder object that is also created on demand and kept across loads. The static
 * fields belong to each closed generic type, so each T gets its own holder.
 */
using UnityEngine;

public class MonoSingletonDontDes<T> : MonoSingleton<MonoSingletonDontDes<T>> where T : MonoBehaviour
{
    private static Transform parent;

    public static Transform Parent
    {
        get
        {
            if (parent == null)
            {
                GameObject singleton = new GameObject("Songletons_DontDes");
                DontDestroyOnLoad(singleton);
                parent = singleton.transform;
            }
            return parent;
        }
    }

    protected static T instance;
    public static T InstAC => Instance;
    public static T Inst => Instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject singleton = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(singleton);
                instance = singleton.AddComponent<T>();
                singleton.transform.SetParent(Parent);
            }
            return instance;
        }
    }
    protected override void Construct() { }
    protected override void Release() { }
}
