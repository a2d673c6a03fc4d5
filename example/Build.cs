// The example host's part of Unity's editor: small helpers that build scene objects by code (no scene files).
// Art and sound are blank placeholders.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Build
{
    /// <summary>
    /// Parents before placing, with worldPositionStays false, so x, y and z are local to the
    /// parent. A null layer keeps the object's default layer. The active flag is applied last,
    /// after parent, position and layer are set.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true, string layer = null, bool ui = false)
    {
        var go = new GameObject(name, ui);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Hands the object to Engine.Prefab and returns the same object, so a build call can be
    /// wrapped, as in Prefab(Obj(...)).
    /// </summary>
    public static GameObject Prefab(GameObject go)
    {
        Engine.Prefab(go);
        return go;
    }

    public static T Add<T>(this GameObject go) where T : Component, new() => go.AddComponent<T>();

    /// <summary>
    /// Sizes the box and lifts only its centre on y: Body's call with height 1 and cy 0.5 makes a
    /// box spanning 0 to 1 above the object's origin.
    /// </summary>
    public static BoxCollider Box(this GameObject go, float x, float y, float z, float cy = 0)
    {
        var b = go.AddComponent<BoxCollider>();
        b.size = new Vector3(x, y, z);
        b.center = new Vector3(0, cy, 0);
        return b;
    }

    public static MeshRenderer Mesh(this GameObject go, string material)
    {
        var r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(material);
        return r;
    }

    public static GameObject Ui(string name, Transform parent, bool active = true) => Obj(name, parent, active: active, ui: true);

    public static Image Img(string name, Transform parent, bool active = true) => Ui(name, parent, active).Add<Image>();

    public static Text Txt(string name, Transform parent) => Ui(name, parent).Add<Text>();

    /// <summary>
    /// Each button gets an Image on the same object before the Button, which is what lets callers
    /// fetch it later with GetComponent&lt;Image&gt;().
    /// </summary>
    public static Button Btn(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        var go = Ui(name, parent, active);
        go.Add<Image>();
        var b = go.Add<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    // the in-app purchase buttons of a panel; gives the remove-ads one
    public static Button Purchases(Transform panel, UnityAction buy5, UnityAction buy11, UnityAction buy25, UnityAction removeAds)
    {
        // The three key buttons are not returned, so they are reached only through the panel's
        // hierarchy.
        Btn("Buy5Button", panel, buy5);
        Btn("Buy11Button", panel, buy11);
        Btn("Buy25Button", panel, buy25);
        return Btn("RemoveADSButton", panel, removeAds);
    }

    /// <summary>
    /// The panel starts inactive; both buttons call the same delegate, yes with true and no with
    /// false.
    /// </summary>
    public static GameObject QuitPanel(Transform canvas, System.Action<bool> quit)
    {
        var panel = Ui("QuitPanel", canvas, false);
        Btn("QuitYesButton", panel.transform, () => quit(true));
        Btn("QuitNoButton", panel.transform, () => quit(false));
        return panel;
    }

    public static EventTrigger Trigger(string name, Transform parent, UnityAction onPress)
    {
        var t = Ui(name, parent).Add<EventTrigger>();
        t.onPress.AddListener(onPress);
        return t;
    }

    public static Color Rgb(float r, float g, float b) => new Color(r, g, b);

    /// <summary>
    /// Five colours, each putting the shade in a different channel: Band(0.3f) starts with (0.3,
    /// 0.8, 1) and ends with (0.9, 0.4, 0.3).
    /// </summary>
    public static Color[] Band(float shade) => new[] { Rgb(shade, 0.8f, 1), Rgb(1, shade, 0.6f), Rgb(0.6f, 1, shade), Rgb(shade, 0.5f, 0.9f), Rgb(0.9f, 0.4f, shade) };

    // a blank placeholder for every sound and sprite a script's fields name
    public static void Placeholders(object script)
    {
        // Only public fields are listed, and field types must match exactly, so fields already set
        // are overwritten while lists or subclasses of these types are left as they are; arrays
        // get two clips named with _0 and _1.
        foreach (FieldInfo f in script.GetType().GetFields())
        {
            if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name });
            if (f.FieldType == typeof(AudioClip[])) f.SetValue(script, new[] { new AudioClip { name = f.Name + "_0" }, new AudioClip { name = f.Name + "_1" } });
            if (f.FieldType == typeof(Sprite)) f.SetValue(script, new Sprite { name = f.Name });
        }
    }

    // the body of one of the 30 characters: a box with a "character" mesh
    public static BodyObject Body(int index, string layer)
    {
        var go = Prefab(Obj("Body_" + index, layer: layer));
        go.Box(0.8f, 1, 0.8f, 0.5f);
        go.Add<Rigidbody>().isKinematic = true;
        Obj("character", go.transform).Mesh("Character_" + index);
        var body = go.Add<BodyObject>();
        body.index = index;
        return body;
    }

    public static Transform Particle(string name, bool suicide)
    {
        var go = Prefab(Obj(name));
        Obj("Particle", go.transform).Add<ParticleSystem>().startLifetime = 0.6f;
        if (suicide) go.Add<ParticleSuicide>();
        return go.transform;
    }
}
