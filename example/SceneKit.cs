using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers that make scene objects the way a scene file holds them: named objects, components
/// with their inspector links, windows, buttons wired to the game's handlers, placeholder art.
/// </summary>
public static class Kit
{
    static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent");
    static readonly MethodInfo getComponent = typeof(GameObject).GetMethod("GetComponent");
    static readonly Assembly game = typeof(GameManager).Assembly;
    static readonly List<GameObject> hidden = new List<GameObject>();

    /// <summary>Tweens, counters and timers whose Update waits for the game's own Go or Init call.</summary>
    static readonly HashSet<Type> startDisabled = new HashSet<Type> {
        typeof(FadeScale), typeof(FadeScaleMove), typeof(FadeMove), typeof(MenuMoveTo), typeof(Move), typeof(Shake),
        typeof(TransformShake), typeof(LoadingProgress), typeof(ShopCounter), typeof(DailyReward), typeof(SoundManager),
        typeof(ArtefactsManager), typeof(LocalQuestInGame), typeof(LocationsMove), typeof(RectTransformFloat),
        typeof(StatText), typeof(TweenColor), typeof(GameManager) };

    /// <summary>Data and shared objects: always assigned by the scene, never made up by Fill.</summary>
    static readonly HashSet<Type> neverMade = new HashSet<Type> {
        typeof(Treasure), typeof(Equipment), typeof(Artefact), typeof(Spell), typeof(SpecialEncounter), typeof(Monster),
        typeof(City), typeof(Area), typeof(MenuArea), typeof(Location), typeof(MonsterLocation), typeof(SpecialOffer),
        typeof(Fader), typeof(TitleScreen), typeof(DungeonMessage) };

    public static Sprite Spr(string name) { return new Sprite { name = name }; }
    public static AudioClip Clip(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }
    public static Texture2D Tex(string name) { return new Texture2D { name = name }; }

    public static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T)); }

    public static Component Add(GameObject go, Type t)
    {
        if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
        Component c = (Component)addComponent.MakeGenericMethod(t).Invoke(go, null);
        if (c is Behaviour b && startDisabled.Contains(t)) b.enabled = false;
        Setup(c);
        return c;
    }

    public static T Make<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component
    {
        return Add<T>(Obj(name, parent, x, y));
    }

    public static RectTransform RT(Component c) { return (RectTransform)c.transform; }
    public static RectTransform RT(GameObject go) { return (RectTransform)go.transform; }
    public static readonly Color Black = new Color(0f, 0f, 0f, 1f);

    /// <summary>Links the inner parts that a component of this kind always has in the scene.</summary>
    static void Setup(Component c)
    {
        switch (c)
        {
            case FadeScale f: f.contents = f.gameObject; break;
            case FadeScaleMove f: f.controlGO = f.gameObject; f.rt = RT(f); break;
            case FadeMove f: f.controlGO = f.gameObject; f.rt = RT(f); break;
            case MenuMoveTo m:
                m.rt = RT(m); m.duration = 0.25f;
                m.onScreenPos = m.rt.anchoredPosition; m.offScreenPos = m.onScreenPos + new Vector2(0f, -1000f);
                break;
            case TransformShake s: s.shakeObject = RT(s); break;
            case ParticleController p: p.ps = Add<ParticleSystem>(p.gameObject); break;
            case StatText s: s.valueText = Add<Text>(s.gameObject); break;
            case TweenColor t: t.image = Add<Image>(t.gameObject); t.image.color = Color.red; break;
            // The icon is a child: Location.ShowLocation switches on a free icon's image object alone.
            case RectTransformFloat r: r.image = Make<Image>("icon", r.transform); break;
            case MoveTowardsObject m:
                m.movedTransform = Obj("flyingIcon", m.transform).transform;
                m.sprite = Add<Image>(m.movedTransform.gameObject);
                m.effectPS = Add<ParticleSystem>(m.gameObject);
                break;
            case HitInfo h:
                h.rt = RT(h);
                h.hitFadeMoveText = Make<Text>("hit", h.transform);
                FadeMove fm = Add<FadeMove>(h.gameObject);
                fm.rt = RT(h.hitFadeMoveText);
                fm.fadedTexts = new[] { h.hitFadeMoveText };
                h.hitFadeMoveScript = fm;
                h.hitPS = new[] { Make<ParticleController>("hitPS", h.transform) };
                break;
        }
    }

    /// <summary>
    /// Gives every still-empty link of c a placeholder: a child object (named prefix + field name) with the
    /// linked component, or the matching component of c's own object if no other field uses it; a blank
    /// sprite, clip or texture for art fields. Arrays, data and shared objects are left to the scene.
    /// </summary>
    public static T Fill<T>(T c, Transform under = null, string prefix = "", Func<string, Transform> where = null, int depth = 0)
        where T : Component
    {
        FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        HashSet<object> used = new HashSet<object>(ReferenceEqualityComparer.Instance) { c };
        foreach (FieldInfo f in fields)
            if (f.GetValue(c) is Component u) used.Add(u);

        foreach (FieldInfo f in fields)
        {
            object v = f.GetValue(c);
            if (f.IsInitOnly || (v != null && !(v is UnityEngine.Object o && o == null))) continue;
            Type t = f.FieldType;
            string name = prefix.Length == 0 ? f.Name : prefix + char.ToUpperInvariant(f.Name[0]) + f.Name.Substring(1);
            Transform parent = (where != null ? where(f.Name) : null) ?? under ?? c.transform;
            object nv = null;
            if (t == typeof(Sprite)) nv = Spr(f.Name);
            else if (t == typeof(AudioClip)) nv = Clip(f.Name);
            else if (t == typeof(Texture2D)) nv = Tex(f.Name);
            else if (t == typeof(GameObject)) nv = Obj(name, parent);
            else if (typeof(Transform).IsAssignableFrom(t))
            {
                FieldInfo owner = f.Name.EndsWith("RT") ? Array.Find(fields, g => g.Name == f.Name.Substring(0, f.Name.Length - 2)) : null;
                nv = f.Name == "rt" ? c.transform
                   : owner != null && owner.GetValue(c) is Component oc ? oc.transform
                   : Obj(name, parent).transform;
            }
            else if (t == typeof(MenuWindow)) nv = Window(name, parent);
            else if (typeof(Component).IsAssignableFrom(t) && !neverMade.Contains(t))
            {
                Component same = (Component)getComponent.MakeGenericMethod(t).Invoke(c.gameObject, null);
                if (same != null && used.Add(same)) nv = same;
                else
                {
                    Component child = Add(Obj(name, parent), t);
                    if (depth < 3 && (t.Assembly == game || t == typeof(Assets.FantasyHeroes.Scripts.Character)))
                        Fill(child, null, "", null, depth + 1);
                    nv = child;
                }
            }
            if (nv != null) f.SetValue(c, nv);
        }
        return c;
    }

    /// <summary>
    /// A window as the game's MenuWindow expects it: a dimming "fader" (which takes the taps beneath it),
    /// the content (hidden by the window's Start, shown by its fade-scale tween) and a close button
    /// (by default it just hides the window).
    /// </summary>
    public static MenuWindow Window(string name, Transform parent, UnityAction close = null, bool modal = true, string closeName = null)
    {
        MenuWindow w = Make<MenuWindow>(name, parent);
        GameObject dim = Obj(modal ? "fader" : "dim", w.transform);
        Add<RawImage>(dim).color = new Color(0f, 0f, 0f, 0.6f);
        w.fader = dim;
        GameObject content = Obj(name + "Window", w.transform);
        w.content = RT(content.transform);
        w.fadeScaleScript = Add<FadeScale>(content);
        w.moveScript = Add<MenuMoveTo>(content);
        w.closeButton = Btn(closeName ?? "Close" + name, content.transform, close ?? (() => w.Hide(0f)));
        return w;
    }

    public static Transform Content(MenuWindow w) { return w.content; }

    public static Button Btn(string name, Transform parent, UnityAction tap, float x = 0f, float y = 0f)
    {
        Button b = Make<Button>(name, parent, x, y);
        if (tap != null) b.onClick.AddListener(tap);
        return b;
    }

    /// <summary>Names a button (the name the player taps) and wires its tap.</summary>
    public static Button Wire(Button b, string name, UnityAction tap)
    {
        b.name = name;
        b.onClick.AddListener(tap);
        return b;
    }

    public static Text Txt(string name, Transform parent, string text, float x = 0f, float y = 0f)
    {
        Text t = Make<Text>(name, parent, x, y);
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, string sprite, float x = 0f, float y = 0f)
    {
        Image i = Make<Image>(name, parent, x, y);
        if (sprite != null) i.sprite = Spr(sprite);
        return i;
    }

    /// <summary>A full-screen fader: an Image and the game's Fader (its Awake hides it).</summary>
    public static Fader ScreenFader(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        Add<Image>(go).color = Black;
        return Add<Fader>(go);
    }

    /// <summary>Objects that the game shows when it needs them: hidden on the frame after the scene woke up.</summary>
    public static T Hide<T>(T o) where T : UnityEngine.Object
    {
        hidden.Add(o is Component c ? c.gameObject : (GameObject)(UnityEngine.Object)o);
        return o;
    }

    public static void HideAtNextFrame()
    {
        GameObject[] list = hidden.ToArray();
        hidden.Clear();
        Engine.NextFrame(() => { foreach (GameObject go in list) if (go != null) go.SetActive(false); });
    }

    public static T[] Many<T>(int count, Func<int, T> make)
    {
        T[] a = new T[count];
        for (int i = 0; i < count; i++) a[i] = make(i);
        return a;
    }
}
