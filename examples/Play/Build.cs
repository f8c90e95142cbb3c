// Small helpers the scene builders use to make objects, UI parts and prefabs in code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The current scene's prefabs by name, for the `spawn` command.
    public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] types)
    {
        var go = Obj(name, parent, types);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

    // A prefab: an asset the game instantiates; it gets no messages and is not found.
    public static GameObject Prefab(string name, params Type[] types)
    {
        var go = new GameObject(name, types) { isAsset = true };
        prefabs[name] = go;
        return go;
    }

    public static GameObject UI(string name, Transform parent, params Type[] types)
    {
        var all = new List<Type>(types) { typeof(RectTransform) };
        return Obj(name, parent, all.ToArray());
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    public static Button Button(string name, Transform parent) => UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();

    // A solid box: a collider with a plain renderer.
    public static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size)
    {
        var box = Obj(name, parent, position, typeof(BoxCollider), typeof(MeshRenderer));
        box.transform.localScale = size;
        return box;
    }

    // A unit's model and the fragments that show when it breaks, hidden until then.
    public static (GameObject, GameObject) Breakable(Transform parent)
    {
        var fragments = Obj("Fragments", parent, typeof(MeshRenderer));
        fragments.SetActive(false);
        return (Obj("Model", parent, typeof(MeshRenderer)), fragments);
    }

    // A bar with its value text, as the stats and character select boxes show them.
    public static InterfaceBarManager Bar(string name, Transform parent, float maxValue)
    {
        var bar = UI(name, parent, typeof(InterfaceBarManager)).GetComponent<InterfaceBarManager>();
        bar.bar = UI("Fill", bar.transform, typeof(Image)).GetComponent<Image>();
        bar.stat = Label(name + "Value", bar.transform);
        bar.maxValue = maxValue;
        return bar;
    }
}
