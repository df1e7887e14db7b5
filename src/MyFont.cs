/*
 * Maps characters to sprites from an inspector list and acts as a shared glyph source. GetInstance
 * clones a template once per template instance ID. The clone goes under a holder object kept
 * across scene loads, and later calls return that same clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MyFont : MonoBehaviour
{
    [SerializeField]
    private Item[] Fronts;

    static Sprite defualtSprite;
    static Sprite DefualtSprite
    {
        get
        {
            if (defualtSprite == null)
            {
                defualtSprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            }
            return defualtSprite;
        }
    }
    Dictionary<char, Sprite> DicFont = new Dictionary<char, Sprite>();
    public static Dictionary<int, GameObject> Dic { get; } = new Dictionary<int, GameObject>();
    void Awake()
    {

        for (int i = 0; i < Fronts.Length; i++)
        {
            // Dictionary.Add throws on a repeated character, so each Key in Fronts must be unique.
            DicFont.Add(Fronts[i].Key, Fronts[i].Tex);
        }
    }

    public Sprite GetTex(char key)
    {
        if(DicFont.ContainsKey(key))
        {
            return DicFont[key];
        }
        // Unknown characters get a shared 4x4 white sprite instead of null.
        return DefualtSprite;
    }

    static Transform Parent;
    /// <summary>
    /// The cache is keyed by the template's instance ID and entries are never removed. The holder
    /// is created on first use and marked DontDestroyOnLoad.
    /// </summary>
    public static GameObject GetInstance(GameObject template)
    {
        int key = template.GetInstanceID();
        if(Dic.ContainsKey(key))
        {
            return Dic[key];
        }
        else
        {
            GameObject go = GameObject.Instantiate(template);
            if(Parent == null)
            {
                GameObject tempgo = new GameObject("FontWear");
                DontDestroyOnLoad(tempgo);
                Parent = tempgo.transform;
            }
            go.transform.SetParent(Parent);
            Dic.Add(key, go);
            return go;
        }
    }
    [Serializable]
    public struct Item
    {
        public Sprite Tex;
        public char Key;
    }
}
