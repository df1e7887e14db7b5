/*
 * Each time its object is enabled, resizes an Image to its sprite's native size. If no Image is
 * assigned, it uses the one on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSetNative : MonoBehaviour
{
    [SerializeField]
    private Image Target;
    void Awake()
    {
        if (Target == null)
        {
            Target = GetComponent<Image>();
        }
    }
    void OnEnable()
    {
        if (Target != null)
        {
            Target.SetNativeSize();
        }
    }
}
