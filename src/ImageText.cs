/*
 * Draws a string as a row of sprite glyphs. Each character is looked up in a shared MyFont
 * instance, shown by a pooled Image whose height is FontSize, and placed left, centre or right
 * aligned using a spacing vector and an offset. Setting text clears the pool and lays everything
 * out again, and characters beyond MaxLength are dropped. The pool and its template are created on
 * first use under TargetParent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageText : MonoBehaviour
{
    [SerializeField]
    private Transform targetParent;
    [SerializeField]
    private int FontSize = 20;
    [SerializeField]
    private bool RayTarget;
    [SerializeField]
    private GameObject mFront;
    /// <summary>
    /// Falls back to this object's own transform when no parent is assigned.
    /// </summary>
    Transform TargetParent
    {
        get
        {
            return targetParent == null ? this.transform : targetParent;
        }
    }
    [SerializeField]
    Anchor TextAnchor;
    [SerializeField]
    Vector2 Space;
    [SerializeField]
    Vector2 Offset;
    [SerializeField]
    int MaxLength;
    [SerializeField]
    private string m_text;
    MyFont myFront;
    VesselPool<ItemVessel> m_Pool;
    /// <summary>
    /// On first access, builds an inactive template with an Image and a left-middle pivot, which
    /// the pool clones from.
    /// </summary>
    VesselPool<ItemVessel> Pool
    {
        get
        {
            if (m_Pool == null)
            {
                GameObject go = new GameObject("Fornt");
                go.AddComponent<RectTransform>();
                go.AddComponent<Image>();
                go.transform.SetParent(TargetParent);
                RectTransform rect = go.GetComponent<RectTransform>();
                rect.pivot = new Vector2(0f, 0.5f);
                go.SetActive(false);
                m_Pool = new VesselPool<ItemVessel>(go, true);
            }
            return m_Pool;
        }
    }
    public string text
    {
        set {
            m_text = value;
            DrawText();
        }
        get { return m_text; }
    }


    /// <summary>
    /// Gets the font through MyFont.GetInstance, so every ImageText using the same template shares
    /// one font object.
    /// </summary>
    MyFont GetMyFront
    {
        get
        {
            if (myFront == null)
            {
                GameObject go = MyFont.GetInstance(mFront);
                myFront = go.GetComponent<MyFont>();

            }
            return myFront;
        }
    }
    void DrawText()
    {
        // Clearing first lets repeated text assignments reuse items instead of piling up glyphs.
        Pool.Clear();
        if (!string.IsNullOrEmpty(m_text))
        {
            Vector2 fullSize = Vector2.zero;
            // The array is sized to the full text, but only the first MaxLength slots are filled;
            // a MaxLength of zero draws nothing.
            Vector2[] each = new Vector2[m_text.Length];
            for (int i = 0; i < m_text.Length && i < MaxLength; i++)
            {
                ItemVessel item = Pool.GetAItem();
                Sprite sprite = GetMyFront.GetTex(m_text[i]);
                item.Tex.sprite = sprite;
                item.Tex.raycastTarget = RayTarget;
                item.SetSize(FontSize);
                item.InitVessel(TargetParent);
                item.transform.SetAsLastSibling();

                // fullSize adds up both width and height, but only its x is used, in the centre
                // case.
                fullSize += item.RectSize;
                each[i] = item.RectSize;
            }
            for (int i = 0; i < Pool.Length; i++)
            {
                ItemVessel current = Pool[i];
                if (TextAnchor == Anchor.Left)
                {
                    if (i == 0)
                    {
                        current.transform.localPosition = Offset;
                    }
                    else
                    {
                        // Glyph i sits after the widths of glyphs 0..i-1 plus i spacing steps.
                        // With widths 10 and 20 and Space (2,0), glyph 1 lands at Offset+(12,0)
                        // and glyph 2 at Offset+(34,0). For i=1 the AddRange span is empty and
                        // gives zero.
                        current.transform.localPosition = Offset + i * Space + new Vector2(AddRange(each, 0, i - 2).x + each[i - 1].x, 0f);
                    }
                }
                else if (TextAnchor == Anchor.Center)
                {
                    // Half the total width including gaps. Left-aligned positions are shifted back
                    // by this amount; a single glyph instead has half its own width subtracted.
                    Vector2 all = ((Pool.Length - 1) * Space + new Vector2(fullSize.x, 0f)) / 2;
                    Vector2 curr = Vector2.zero;
                    if (i == 0)
                    {
                        curr =
                            Offset - (Pool.Length == 1 ? new Vector2(each[0].x / 2, 0f) : Vector2.zero);

                    }
                    else
                    {
                        curr =
                            Offset + i * Space + new Vector2(AddRange(each, 0, i - 2).x + each[i - 1].x, 0f);
                    }
                    current.transform.localPosition = curr - (Pool.Length == 1 ? Vector2.zero : all);

                }
                else
                {
                    // Right alignment works backwards from Offset. With widths 10 and 20 and Space
                    // (2,0), the last glyph sits at Offset-(20,0) and the first at Offset-(32,0).
                    if (i == Pool.Length - 1)
                    {
                        current.transform.localPosition = Offset - new Vector2(each[Pool.Length - 1].x, 0f);
                    }
                    else
                    {
                        int glyphsAfter = Pool.Length - 1 - i;
                        current.transform.localPosition = Offset - glyphsAfter * Space - new Vector2(AddRange(each, i, Pool.Length - 2).x, 0f)
                            - new Vector2(each[Pool.Length - 1].x, 0f);
                    }
                }
                current.Active();
            }
        }

    }
    /// <summary>
    /// Sums data[StartIndex..EndIndex] inclusive. Returns zero when EndIndex is below StartIndex or
    /// the range falls outside the array.
    /// </summary>
    Vector2 AddRange(Vector2[] data, int StartIndex, int EndIndex)
    {
        Vector2 ret = Vector2.zero;
        if (StartIndex >= 0 && EndIndex < data.Length)
        {
            for (int i = StartIndex; i <= EndIndex; i++)
            {
                ret = ret + data[i];
            }
        }
        return ret;
    }

    /// <summary>
    /// A pooled glyph that keeps its Image and its laid-out size.
    /// </summary>
    public class ItemVessel : VesselBase, IVessel
    {
        float SizeX;
        public Image Tex { get; private set; }
        public Vector2 RectSize;
        public override void SetValue(GameObject templ)
        {
            base.SetValue(templ);
            Tex = gameObject.GetComponent<Image>();
        }

        /// <param name="size">高</param>
        public void SetSize(int size)
        {
            // Width follows the sprite's aspect ratio, so a 50x100 sprite at size 20 becomes
            // 10x20. Centred anchors with offsets of plus and minus half the size make the rect
            // exactly RectSize. A sprite must already be assigned, which DrawText does before
            // calling this.
            SizeX = size;
            float aspect = Tex.sprite.rect.width / Tex.sprite.rect.height;
            float sizeX = size * aspect;
            RectSize = new Vector2(sizeX, size);
            RectTransform rect = Tex.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.one / 2f;
            rect.anchorMax = Vector2.one / 2f;
            rect.offsetMin = -RectSize / 2;
            rect.offsetMax = RectSize / 2;
        }
    }

    public enum Anchor
    {
        Left,
        Center,
        Right
    }
}
