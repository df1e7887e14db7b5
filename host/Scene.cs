// The start's scene: what the Unity editor's scene holds for the game, built from the game's own classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// DeclaredOnly makes each GetFields call return only that class's own fields, so Fill and Set
    /// walk the base types themselves to reach inherited private ones. Static is absent, so static
    /// fields are never filled.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Every page, manager and control, one GameObject each, in the order their Awake runs.</summary>
    static readonly Type[] Parts =
    {
        typeof(GameMgr), typeof(AudioMgr), typeof(RequestMusic), typeof(MainPage), typeof(BottomCtrl), typeof(RenderTex),
        typeof(RandomAvatarMgr), typeof(BulletChatCtrl), typeof(UI_GoldRun), typeof(SignPage), typeof(NextLevelPage),
        typeof(CashRedPage), typeof(LevelRedPackPage), typeof(NewManPage), typeof(GetDoubleRewardPage), typeof(UI_Mession),
        typeof(DayMession), typeof(CashMessionPage), typeof(RewardJewelPage), typeof(CNYPage), typeof(CNYListPage),
        typeof(FeedBackPageCtrl), typeof(RoulettePage), typeof(DoubleRewardCtrl), typeof(GuidePage), typeof(TipsPage),
        typeof(FloatPage), typeof(AgreementPage), typeof(ScratchImageCtrl),
    };

    /// <summary>Serialized values the scene gives, by "Type.field".</summary>
    static readonly Dictionary<string, object> Values = new Dictionary<string, object>
    {
        ["GameMgr.RandomAvatarCount"] = 5,
        ["NextLevelPage.Duration"] = 3f,
        ["FloatPage.Names"] = new[] { "取消", "确定" },
        ["RoulettePage.Angles"] = Enumerable.Range(0, 4).Select(i => i * 90f).ToList(),
        ["RoulettePage.Times"] = 3,
        ["RoulettePage.Secondes"] = 3f,
        ["RoulettePage.ease"] = DG.Tweening.Ease.Linear,
        ["UI_GoldRun.Count"] = 5,
        ["UI_GoldRun.Duration"] = 0.5f,
        ["UI_GoldRun.Scale"] = Vector3.one,
        ["UI_GoldRun.m_Ease"] = DG.Tweening.Ease.Linear,
        ["AudioView.ViewCount"] = 16,
        ["AudioView.BaseScale"] = 10,
        ["ImageText.MaxLength"] = 8,
        ["TwoPos.PosOne"] = new Vector3(0, -30, 0),
        ["FrameAni.Loop"] = true,
        ["FrameAni.StartWay"] = Tween.TweenerStartWay.OnEnable,
        ["TweenScale.runer"] = Tween.TweenerType.Yoyo,
        ["TweenScale.StartWay"] = Tween.TweenerStartWay.OnEnable,
        ["TweenScale.EndScale"] = new Vector3(1.1f, 1.1f, 1f),
        ["ScratchImageCtrl.NotRewardSprite"] = Enumerable.Range(20, 8).Select(i => (Sprite)Asset(typeof(Sprite), i.ToString())).ToArray(),
        ["MyFont.Fronts"] = "0123456789".Select(c => new MyFont.Item { Key = c, Tex = (Sprite)Asset(typeof(Sprite), c.ToString()) }).ToArray(),
    };

    /// <summary>Lengths of the arrays and lists the scene fills, by "Type.field"; three where not named.</summary>
    static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
    {
        ["GameMgr.RandomAvatarList"] = 5, ["AudioMgr.AudioClips"] = 5, ["UI_Mession.selects"] = 2, ["UI_Mession.SelectOrNotSelect"] = 2,
        ["DoubleRewardCtrl.Sprites"] = 2, ["ScratchImageCtrl.Images"] = 6, ["ScratchImageCtrl.RewardSprite"] = 6, ["ImageSelect.Sprites"] = 4,
        ["FrameAni.Frames"] = 4, ["BottomCtrl.ButtonImages"] = 3, ["DoShowAndHiden.Shows"] = 0,
        ["BulletChatCtrl.BulletChatList"] = 0, ["RandomAvatarMgr.randomAvatarCollection"] = 0,
    };

    /// <summary>Objects the scene keeps switched off until the game shows them.</summary>
    static readonly HashSet<string> Hidden = new HashSet<string>
    {
        "AgreementPage.Bg", "FloatPage.child", "FloatPage.mask", "DoubleRewardCtrl.Child", "GuidePage.Finger",
        "RandomAvatarMgr.RandomAvatarItem", "CNYPage.Guide", "CNYPage.Img_Mask", "CashRedPage.Guide",
    };

    /// <summary>Fields that point at the object itself rather than at a child.</summary>
    static readonly HashSet<string> Self = new HashSet<string> { "RandomAvatarItem.Rtf", "TipsPage.Rtf", "ImageSelect.Target", "ImageSetNative.Target", "FrameAni.Target", "TwoPos.rect", "TweenScale.Traget" };

    /// <summary>Children that sit below another child rather than on the panel, by "Type.field".</summary>
    static readonly Dictionary<string, string> Paths = new Dictionary<string, string>
    {
        ["FloatPage.Btn_Cancel"] = "Cancel/Btn_Cancel", ["FloatPage.Text_Cancel"] = "Cancel/Text_Cancel",
        ["CNYPage.ProgressGO"] = "info2/ProgressGO", ["CNYPage.TipText"] = "info2/TipText",
        ["CNYPage.Titel"] = "info2/ProgressGO/Titel", ["CNYPage.DesText"] = "info2/ProgressGO/DesText",
        ["CNYPage.Progress"] = "info2/ProgressGO/Progress", ["CNYPage.ProgressText"] = "info2/ProgressGO/ProgressText",
    };

    /// <summary>
    /// Build sets this, and Session looks up parts, objects and texts under it, so Build has to run
    /// before any command.
    /// </summary>
    public static GameObject Root { get; private set; }

    /// <summary>Builds the scene switched off, fills every serialized field, then switches it on so Awake runs as in Unity.</summary>
    public static void Build()
    {
        // Configuration's role objects and default icon go in first, so they are in place before
        // any Awake runs.
        Assets();
        Root = Ui("Canvas", null);
        // The root stays inactive while components are added and filled. Unity holds back Awake on
        // inactive objects, so every Awake runs only when the root is switched on at the end, with
        // all fields already set.
        Root.SetActive(false);
        var parts = new Dictionary<Type, Component>();
        foreach (var type in Parts)
        {
            var go = Ui(type.Name, Root.transform);
            parts[type] = go.AddComponent(type);
        }
        // Configure runs before the fill loop, so the controls it adds are in the snapshot below
        // and get filled too. Fields it has already set are not empty, so they stay as they are.
        Configure(parts);
        // Only components from the game's assembly are filled, not Unity's own such as Image or
        // Button. The list is copied first because Fill adds children and components while it
        // runs; Make fills the ones it creates itself.
        foreach (var part in Root.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Assembly == typeof(MainPage).Assembly).ToList())
        {
            Fill(part);
        }
        Root.SetActive(true);
    }

    /// <summary>The scene controls, each where the game shows it.</summary>
    static void Configure(Dictionary<Type, Component> parts)
    {
        var main = parts[typeof(MainPage)].transform;
        var answers = Ui("AnswerBtns", main);
        for (int i = 0; i < 3; i++) Ui("AnswerBtn" + (i + 1), answers.transform).AddComponent<AnswerItemTween>();
        answers.SetActive(false);
        View.Show(answers, parts[typeof(MainPage)], "AnswerBtnActive");
        View.Show(parts[typeof(BulletChatCtrl)].gameObject, parts[typeof(MainPage)], "BulletChatActive");
        var level = Ui("LevelNumber", main).AddComponent<ImageText>();
        // The level number's mFront gets a MyFont object, whose Fronts the fill sets from Values
        // to one sprite per digit.
        Set(level, "mFront", Ui("Font", Root.transform).AddComponent<MyFont>().gameObject);
        View.Text(level, () => ((MainPage)parts[typeof(MainPage)]).LevelText);
        var bars = Ui("AudioView", main).AddComponent<AudioView>();
        bars.audioSource = Ui("Audios", parts[typeof(RequestMusic)].transform).AddComponent<AudioSource>();
        Set(parts[typeof(RequestMusic)], "Audios", bars.audioSource);
        Ui("RedEnvelopes", main).AddComponent<Tween.TweenScale>();
        var role = Ui("Role", main).AddComponent<RawImage>();
        RenderTex.AddListener(texture => role.texture = texture);
        parts[typeof(RenderTex)].gameObject.AddComponent<Camera>();
        var loadPage = Ui("LoadPage", parts[typeof(GameMgr)].transform);
        Set(parts[typeof(GameMgr)], "LoadPage", loadPage);
        Set(loadPage.AddComponent<LoadBGCtrl>(), "BG", loadPage.AddComponent<Image>());
        Ui("Loading", loadPage.transform).AddComponent<FrameAni>();
        Ui("Hand", Ui("Finger", parts[typeof(GuidePage)].transform).transform).AddComponent<TwoPos>();
        var getted = Ui("Getted", Panel(parts[typeof(RoulettePage)]));
        Set(parts[typeof(RoulettePage)], "Getted", getted);
        var close = Ui("CloseGetted", getted.transform);
        var doHide = close.AddComponent<DoShowAndHiden>();
        // Hidens is set here to the Getted object, so Fill later finds it not empty and keeps it.
        // A click on CloseGetted calls Do.
        Set(doHide, "Hidens", new[] { getted });
        close.AddComponent<Button>().onClick.AddListener(doHide.Do);
        var next = Panel(parts[typeof(NextLevelPage)]);
        var doubleImage = Ui("DoubleImage", next);
        doubleImage.AddComponent<Image>().sprite = (Sprite)Asset(typeof(Sprite), "DoubleImage");
        doubleImage.AddComponent<ImageSetNative>();
        Set(parts[typeof(NextLevelPage)], "DoubleImage", doubleImage.GetComponent<RectTransform>());
        Ui("GoldPosEnd", next).transform.localPosition = new Vector3(-300, 600, 0);
    }

    /// <summary>Gives a component what the editor would have serialized into it, making each child it names.</summary>
    static void Fill(Component part)
    {
        var type = part.GetType();
        // Panel is taken before the fields, so a page's child (or its Bg-like field) exists before
        // the other children are made under it.
        Transform panel = Panel(part);
        // Only the part's own declared fields are checked, so a finder field in a base class does
        // not turn on the keyed branch.
        bool finder = type.GetFields(Fields).Any(f => f.FieldType == typeof(VesselRefresh.VesselRefreshFinder));
        // The walk climbs base classes of the game's assembly and stops at UIBase or the first
        // foreign type, so UIBase's fields and Unity's are never touched. Generic bases are
        // skipped, but the walk still passes through them.
        for (var t = type; t.Assembly == typeof(MainPage).Assembly && t != typeof(UIBase); t = t.BaseType)
        {
            if (t.IsGenericType) continue;
            foreach (var field in t.GetFields(Fields))
            {
                // Keys always use the concrete type's name, even for inherited fields: a field
                // declared in a base class of FloatPage is looked up as "FloatPage.field".
                string key = type.Name + "." + field.Name;
                var bind = field.GetCustomAttribute<BindChildAttribute>();
                // This follows Unity's rule for serializing a field: public and not readonly, or
                // marked SerializeField.
                bool serialized = field.IsPublic && !field.IsInitOnly || field.IsDefined(typeof(SerializeField));
                // The branches go in order. A Values entry always wins, then Self, then a field
                // already holding something is kept, then BindChild's path, then serialized
                // fields. Last, a non-serialized scene field on a finder type gets only a keyed
                // child and is not set here.
                if (Values.TryGetValue(key, out object value)) field.SetValue(part, value);
                else if (Self.Contains(key)) field.SetValue(part, field.FieldType == typeof(GameObject) ? part.gameObject : part.GetComponent(field.FieldType) ?? part.gameObject.AddComponent(field.FieldType));
                else if (!IsEmpty(field.GetValue(part))) continue;
                else if (bind != null) field.SetValue(part, Make(part.transform, bind.Path, field.FieldType, key));
                else if (serialized) field.SetValue(part, Value(part, panel, field, key));
                else if (finder && t == type && IsSceneType(field.FieldType)) Keyed(panel, field.Name, field.FieldType, key);
            }
        }
    }

    static object Value(Component part, Transform panel, FieldInfo field, string key)
    {
        var type = field.FieldType;
        // element is T for a T[] or List<T> field, and null otherwise.
        Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        if (element != null)
        {
            if (!IsSceneType(element) && !IsAsset(element)) return field.GetValue(part);
            int length = Lengths.TryGetValue(key, out int n) ? n : 3;
            // Each item is named after the field plus its index. ScratchImageCtrl.Images, given 6
            // in Lengths, becomes children Images0 to Images5 on the panel, and an unlisted
            // collection gets three items, 0 to 2. Asset items are placeholders named the same
            // way.
            var items = Enumerable.Range(0, length).Select(i => IsAsset(element) ? Asset(element, field.Name + i) : Make(panel, field.Name + i, element, key)).ToList();
            if (type.IsArray)
            {
                var array = Array.CreateInstance(element, length);
                for (int i = 0; i < length; i++) array.SetValue(items[i], i);
                return array;
            }
            // Lists are created from the field's own type and filled through the non-generic
            // IList, since element is known only at run time.
            var list = (IList)Activator.CreateInstance(type);
            items.ForEach(item => list.Add(item));
            return list;
        }
        if (IsAsset(type)) return Asset(type, field.Name);
        if (!IsSceneType(type)) return field.GetValue(part);
        if (field.Name == "Template" && type == typeof(GameObject)) return Template(part, panel, key);
        // child and mask hang on the part itself, where Child makes them, because the panel is
        // usually that very child. Everything else goes on the panel, under a deeper path when
        // Paths names one.
        var parent = field.Name == "child" || field.Name == "mask" ? part.transform : panel;
        return Make(parent, Paths.TryGetValue(key, out string path) ? path : field.Name, type, key);
    }

    /// <summary>A pool's template: one child, keyed for the finder, per field of the vessel it makes.</summary>
    static GameObject Template(Component part, Transform panel, string key)
    {
        var template = Ui("Template", panel);
        template.SetActive(false);
        // The part needs a VesselPool<T> field; the first one found decides T. Each public
        // property of T that holds a scene object gets a keyed child on the inactive template.
        var pool = part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Select(f => f.FieldType).FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(VesselPool<>));
        foreach (var property in pool.GetGenericArguments()[0].GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            if (IsSceneType(property.PropertyType)) Keyed(template.transform, property.Name, property.PropertyType, key);
        }
        return template;
    }

    /// <summary>Makes the child at name with a VesselRefresh keyed by that name, for a finder to fill the field from.</summary>
    static void Keyed(Transform parent, string name, Type type, string key)
    {
        var made = Make(parent, name, type, key);
        // The VesselRefresh goes on the child's GameObject whether Make returned a component or
        // the object itself. Its key is the bare field or property name, not the Type.field key.
        Set(((made as Component)?.gameObject ?? (GameObject)made).AddComponent<VesselRefresh.VesselRefresh>(), "key", name);
    }

    /// <summary>Makes the child at path (one level per '/') and the component the field wants on it.</summary>
    static object Make(Transform parent, string path, Type type, string key)
    {
        GameObject go = null;
        foreach (var name in path.Split('/'))
        {
            // Children are found by name before being made. A path walked twice, or paths sharing
            // a start such as info2/ProgressGO/Titel and info2/ProgressGO/Progress, reuse the same
            // objects.
            go = parent.Find(name)?.gameObject ?? Ui(name, parent);
            parent = go.transform;
        }
        // Hidden is checked with the owner type from the key plus the whole path. CNYPage's Guide
        // field gives "CNYPage.Guide", and a deeper path is looked up with its slashes.
        if (Hidden.Contains(key.Split('.')[0] + "." + path)) go.SetActive(false);
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform) || type == typeof(RectTransform))
        {
            // Transform and RectTransform fields get a child with an Image on it, and the field
            // receives the RectTransform that Ui added.
            go.AddComponent<Image>();
            return go.GetComponent<RectTransform>();
        }
        // A TextSet gets a Text holding a format string: two places for a child named Title, one
        // for any other.
        if (type == typeof(TextSet)) go.AddComponent<Text>().text = path == "Title" ? "{0}/{1}" : "{0}";
        if (type == typeof(ProgressUI) || type == typeof(ImageSelect) || type == typeof(Button)) go.AddComponent<Image>();
        var component = go.GetComponent(type) ?? go.AddComponent(type);
        // Game components are filled as soon as they are made, which carries the fill down through
        // nested controls.
        if (type.Assembly == typeof(MainPage).Assembly) Fill(component);
        return component;
    }

    /// <summary>
    /// A Unity object that compares equal to null counts as empty, and so does an empty collection.
    /// A field declared as new List&lt;T&gt;() is still filled, but one that starts with items is
    /// kept.
    /// </summary>
    static bool IsEmpty(object value) => value == null || value is UnityEngine.Object o && o == null || value is ICollection c && c.Count == 0;

    static bool IsSceneType(Type type) => type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);

    static bool IsAsset(Type type) => type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip);

    /// <summary>Blank placeholder art and sound.</summary>
    static object Asset(Type type, string name)
    {
        // All images are 4 by 4 pixels. The sound is 44100 samples, mono, at 44100 Hz, which makes
        // one second. Any other Texture type gets a Texture2D.
        var asset = type == typeof(RenderTexture) ? new RenderTexture(4, 4, 1)
            : type == typeof(Sprite) ? Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))
            : type == typeof(AudioClip) ? AudioClip.Create(name, 44100, 1, 44100, false)
            : (UnityEngine.Object)new Texture2D(4, 4);
        asset.name = name;
        return asset;
    }

    /// <summary>Where a page keeps what it shows: its "child" when it has one.</summary>
    public static Transform Panel(Component part)
    {
        if (part is MainPage) return part.transform;
        if (part is UIBase) return part.transform.Find("child") ?? Child(part.transform);
        // Other parts use the first of these names that is a GameObject field, made first if
        // empty. Calling Panel can therefore add a child and set the field; a part with none of
        // these fields uses its own object.
        foreach (var name in new[] { "child", "Child", "Bg", "offsetGo", "LoadPage" })
        {
            var field = part.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null || field.FieldType != typeof(GameObject)) continue;
            if (IsEmpty(field.GetValue(part))) field.SetValue(part, Make(part.transform, name, typeof(GameObject), part.GetType().Name + "." + name));
            return ((GameObject)field.GetValue(part)).transform;
        }
        return part.transform;
    }

    static Transform Child(Transform page)
    {
        var child = Ui("child", page);
        // Both child and mask start inactive, so a page stays hidden, and Show leaves it out,
        // until the game switches its child on.
        child.SetActive(false);
        Ui("mask", page).SetActive(false);
        return child.transform;
    }

    static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // With worldPositionStays false, the new object keeps its local position, rotation and
        // scale rather than having them adjusted to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var info = t.GetField(field, Fields);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        // A name that no class in the chain declares throws, so a renamed field stops Build
        // instead of being skipped.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Role prefabs and the default icon: the Configuration asset's object references.</summary>
    static void Assets()
    {
        var config = Configuration.Instance;
        var mens = Enumerable.Range(1, 4).Select(i =>
        {
            var role = new GameObject("Role" + i);
            // Four inactive objects, Role1 to Role4, each with a Data_CameraSize whose CemareSize
            // is 5, become Configuration's Mens.
            role.SetActive(false);
            role.AddComponent<Data_CameraSize>().CemareSize = 5;
            return role;
        }).ToArray();
        Set(config, "Mens", mens);
        Set(config, "defaultIcon", Asset(typeof(Sprite), "defaultIcon"));
    }
}
