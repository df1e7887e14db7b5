/*
 * Draws a row of spectrum bars as UI children of its own RectTransform and resizes them from an
 * AudioSource every fixed step. Start sizes the sample buffer and bar array, records the parent
 * height, then CreateUI builds one bar per ViewCount through TemplateItem. FixedUpdate reads the
 * spectrum into _smaples, optionally smooths the first bin into BaseFloat, and eases each bar's
 * top edge toward its weighted value times Height.
 */
using System;
using UnityEngine;

public class AudioView : MonoBehaviour
{
    public AudioSource audioSource;

    [Range(16, 256)]
    public int ViewCount = 64;

    [Range(0.1f, 10), SerializeField]
    private float ChangeSpeed = 10;

    private float[] _smaples;

    [Range(0, 10), SerializeField]
    private float Space;
    
    [SerializeField]
    private Sprite BottmSprite;
    [SerializeField]
    private Sprite[] BottmSprites;
    [SerializeField]
    private bool UseArray = false;
    
    [Range(1,100)]
    public int BaseScale;
    private float BaseFloat;
    [SerializeField]
    private bool UseBaseFloat;

    [SerializeField, Range(1, 10)]
    public float Chu;

    private RectTransform[] UIS;

    [SerializeField]
    private Color StartColor;

    private int LlineCount;

    private Color Defulat;
    private float Height;

    private int Count = 0;

    private void Start()
    {
        // GetSpectrumData takes a power-of-two buffer of at least 64, so a smaller ViewCount still
        // reads 64 bins; with ViewCount 32 only the first 32 are drawn.
        LlineCount = ViewCount >= 64 ? ViewCount : 64;
        _smaples = new float[LlineCount];
        UIS = new RectTransform[LlineCount];
        Height = ParentRectTrans.rect.height;
        CreateUI();
    }

    private RectTransform ParentRectTrans
    {
        get
        {
            return transform.GetComponent<RectTransform>();
        }
    }

    //索引为正方向 左-右
    private GameObject TemplateItem(int index)
    {
        // Bar width splits the parent width left after the gaps: width 640, Space 2 and ViewCount
        // 64 give (640 - 126) / 64 = 8.03 per bar.
        var DValue = (ParentRectTrans.rect.width - (Space * (ViewCount - 1))) / ViewCount;

        var go = new GameObject("Item_" + index);
        go.layer = 5;
        var Component = go.AddComponent<RectTransform>();
        go.transform.SetParent(transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        Component.anchorMin = Vector2.zero;
        Component.anchorMax = Vector2.zero;

        Component.offsetMin = Vector2.zero;
        Component.offsetMax = new Vector2(DValue, ParentRectTrans.rect.height);
        Component.pivot = Vector2.zero;

        var TopColorImage = go.AddComponent<UnityEngine.UI.Image>();

        // With the mask graphic hidden, the bar only clips its full-height Bottom child, so
        // raising the bar's top reveals more of that image.
        var MaskImage = go.AddComponent<UnityEngine.UI.Mask>();
        MaskImage.showMaskGraphic = false;

        TopColorImage.color = Color.white;


        // Anchor and pivot sit at the bottom-left, so bar i starts at i * (DValue + Space) and
        // offsetMax acts as its size.
        Component.anchoredPosition = new Vector2((index * DValue) + (index * Space), 0);

#region 默认底下生成 
        var BottomGO = new GameObject("Bottom") { layer = 5 };
        BottomGO.transform.SetParent(go.transform);
        var BottomCom = BottomGO.AddComponent<RectTransform>();
        BottomGO.transform.localPosition = Vector3.zero;
        BottomGO.transform.localScale = Vector3.one;
        BottomCom.anchorMin = Vector2.zero;
        BottomCom.anchorMax = Vector2.zero;

        BottomCom.offsetMin = Vector2.zero;
        BottomCom.offsetMax = new Vector2(DValue, ParentRectTrans.rect.height);
        BottomCom.pivot = Vector2.zero;

        var BottomImage = BottomGO.AddComponent<UnityEngine.UI.Image>();

        if (BottmSprites != null && BottmSprites.Length > index && UseArray)
        {
            BottomImage.sprite = BottmSprites[index];
        }
        else
        {
            BottomImage.sprite = BottmSprite;
        }

        BottomImage.color = StartColor;

        
        BottomCom.anchoredPosition = Vector2.zero;

#endregion

        return go;
    }

    private void CreateUI()
    {
        for (int i = 0; i < ViewCount; i++)
        {
            var go = TemplateItem(i);

            UIS[i] = go.GetComponent<RectTransform>();
        }
    }

    void FixedUpdate()
    {
        audioSource.GetSpectrumData(_smaples, 0, FFTWindow.BlackmanHarris);
        if (UseBaseFloat)
        {
            float s = _smaples[0] * BaseScale;
            BaseFloat = Mathf.Lerp(BaseFloat, s, Time.deltaTime * ChangeSpeed);
        }
        else
        {
            BaseFloat = 0;
        }
        
        for (int i = 0; i < ViewCount; ++i)
        {
            // Near-silent bins get a tiny random value while playing so bars still flicker; the
            // weight BaseScale + i*i*0.1 lifts higher bins, e.g. BaseScale 10 at i = 10 multiplies
            // by 20, and the result is clamped to [0, BaseScale] before BaseFloat is added.
            float s = Mathf.Clamp(((_smaples[i] < 0.0005f 
                      && audioSource != null && audioSource.isPlaying) ? UnityEngine.Random.Range(0, 0.001f) : _smaples[i])
                      * (BaseScale+i*i*0.1f), 0, BaseScale) 
                      + BaseFloat;

            //按照定时的数组，取频的数量，来进行设置高度
            var OldV = UIS[i].offsetMax.x;
            // Only the height is eased, keeping the width in x; Time.deltaTime here is the fixed
            // step, so at 0.02 s with ChangeSpeed 10 each step closes a fifth of the gap.
            UIS[i].offsetMax = Vector2.Lerp(UIS[i].offsetMax, new Vector2(OldV, (s * Height)), Time.deltaTime * ChangeSpeed);
        }
    }
}
