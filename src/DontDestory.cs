/*
 * Marks its GameObject in Awake so it survives scene loads.
 */
using UnityEngine;

public class DontDestory : MonoBehaviour
{

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

}
