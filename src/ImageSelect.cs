/*
 * Shows one sprite from an inspector list on an Image, chosen by index, and can resize the Image
 * to the sprite's native size. Runs in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class ImageSelect : MonoBehaviour
{
    [SerializeField]
    private Sprite[] Sprites;
    [SerializeField]
    private Image Target;
    [SerializeField]
    int StartSprite;
    [SerializeField]
    bool PerfectSprite;
    private int CurrIndex;
    void Start()
    {
        if (Target == null)
        {
            Target = GetComponent<Image>();
        }
    }
    public int Value
    {
        get { return CurrIndex; }
        // Indexes at or above the sprite count are clamped to the last sprite, so 7 with 3 sprites
        // shows index 2. Negative values are not clamped. With no sprites, the value is stored and
        // nothing else changes.
        set
        {
            CurrIndex = value;
            if (Sprites.Length != 0)
            {
                if (CurrIndex >= Sprites.Length)
                {
                    CurrIndex = Sprites.Length - 1;
                }
                if (Target != null)
                {
                    Target.sprite = Sprites[CurrIndex];
                }
                if (Perfect && Target != null)
                {
                    Target.SetNativeSize();
                }
            }
        }
    }

    public bool Perfect
    {
        get { return PerfectSprite; }
        // Turning this on applies native size at once. Turning it off keeps the current size.
        set
        {
            PerfectSprite = value;
            if (PerfectSprite && Target != null)
            {
                Target.SetNativeSize();
            }
        }
    }
}
