// The start's scene-building helpers: GameObjects with UI parts, named as the scripts look them up.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    /// <summary>
    /// Makes a named GameObject. With no parent it sits at the scene root. The tag is set only when
    /// one is given. Deactivation comes last, after parenting and tagging, so an inactive object is
    /// still fully placed and tagged, and callers can keep adding components to it.
    /// </summary>
    public static GameObject Go(string name, GameObject parent = null, bool active = true, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        if (tag != null) go.tag = tag;
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Same call shape as the other helpers, so scene code that imports Build statically can write
    /// Add&lt;T&gt;(go) next to Go, Label and Button.
    /// </summary>
    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    public static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        // The label is a new child object, not a component on the parent, so it can be found by
        // its own name; an inactive label keeps its text for when it is shown.
        var t = Go(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A button with an image and a child Text, bound as the inspector binds it.</summary>
    public static Button Button(string name, GameObject parent, string label, UnityAction onClick = null, bool active = true)
    {
        // The caption is always a child named "Text", so every button built here can have its
        // caption looked up by that name. When onClick is null no listener is attached here.
        var go = Go(name, parent, active);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        Label("Text", go, label);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>A slider with its background and its fill under "Fill Area/Fill".</summary>
    public static Slider Slider(string name, GameObject parent, string label = null)
    {
        // Background and Fill Area/Fill are built under the slider with these exact names;
        // MainMenuScene looks both up by these paths, so renaming them there breaks the lookup.
        // Passing "" for the label still creates an empty "Text" child, while null creates none.
        var go = Go(name, parent);
        var s = go.AddComponent<Slider>();
        Go("Background", go).AddComponent<Image>();
        Go("Fill", Go("Fill Area", go)).AddComponent<Image>();
        if (label != null) Label("Text", go, label);
        return s;
    }

    public static InputField Input(string name, GameObject parent, string placeholder = "")
    {
        var go = Go(name, parent);
        go.AddComponent<Image>();
        var field = go.AddComponent<InputField>();
        // Both texts are children made by Label: the placeholder shows the given hint, and
        // textComponent points at the empty "Text" child that receives typed input.
        field.placeholder = Label("Placeholder", go, placeholder);
        field.textComponent = Label("Text", go);
        return field;
    }

    public static Toggle Toggle(string name, GameObject parent, string label, bool on = false)
    {
        var go = Go(name, parent);
        go.AddComponent<Image>();
        var t = go.AddComponent<Toggle>();
        // The starting state is set before the label is added; it defaults to off.
        t.isOn = on;
        Label("Label", go, label);
        return t;
    }

    public static Image Image(string name, GameObject parent, bool active = true)
    {
        return Go(name, parent, active).AddComponent<Image>();
    }

    /// <summary>A blank placeholder for missing art.</summary>
    public static Sprite Blank(string name)
    {
        // A 1×1 texture with a rect covering all of it and the pivot at its centre (0.5, 0.5). The
        // texture and the sprite both carry the given name, so they can be told apart by it.
        var s = UnityEngine.Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static SphereCollider Sphere(GameObject go, float radius, bool trigger = false)
    {
        // A trigger collider reports overlaps without blocking movement; with trigger false it is
        // a solid sphere of the given radius.
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }
}
