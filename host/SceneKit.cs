/*
 * Builds scene objects for the scene builders. Obj creates a named object with the given component
 * types and optionally parents it. Add attaches a component and runs an optional setup callback
 * before handing it back. Canvas, Ui, Button and Label build on Obj: a canvas is sized to the
 * screen and placed at the world origin, and the UI rectangles under it are placed by world
 * position, so their x and y read as screen pixels. Sprite, Material and Clip make blank assets
 * that are named for lookup.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders share: objects with components, screen-space UI rectangles (a canvas at
/// the origin, so a child's position is its centre in screen pixels), and blank placeholder art.
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            // Passing false keeps the new object's local values, so it starts at its parent's
            // origin and does not hold on to its world placement.
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject Obj(string name, Vector3 position, Transform parent = null, params Type[] components)
    {
        GameObject go = Obj(name, parent, components);
        // This is set after parenting, so the given position is a world position whatever the
        // parent is.
        go.transform.position = position;
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
    {
        T component = go.AddComponent<T>();
        if (setup != null)
        {
            // The setup runs on the new component before it is returned, so a caller can fill its
            // fields and wire the result to a listener in one expression.
            setup(component);
        }
        return component;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        return Engine.AsPrefab(new GameObject(name, components));
    }

    /// <summary>A screen-space canvas that the event system hits.</summary>
    public static Canvas Canvas(string name, int sortingOrder = 0)
    {
        GameObject go = Obj(name, null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        go.layer = LayerMask.NameToLayer("UI");
        Canvas canvas = go.GetComponent<Canvas>();
        canvas.sortingOrder = sortingOrder;
        ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        go.transform.position = Vector3.zero;
        return canvas;
    }

    /// <summary>A UI rectangle centred at (x, y) in screen pixels, w by h, under a canvas or another UI object.</summary>
    public static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
    {
        GameObject go = Obj(name, parent, typeof(RectTransform));
        go.layer = LayerMask.NameToLayer("UI");
        RectTransform rect = (RectTransform)go.transform;
        rect.sizeDelta = new Vector2(w, h);
        // This sets a world position, not an anchored one, so it matches screen pixels only under
        // a canvas at the origin.
        rect.position = new Vector3(x, y, 0f);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>A button whose click runs the given action, as a listener wired in the inspector would.</summary>
    public static Button Button(string name, Transform parent, float x, float y, float w, float h, UnityEngine.Events.UnityAction onClick = null)
    {
        GameObject go = Ui(name, parent, x, y, w, h, typeof(Image), typeof(Button));
        Button button = go.GetComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    public static Text Label(string name, Transform parent, float x, float y, string text = "")
    {
        Text label = Ui(name, parent, x, y, 200f, 40f, typeof(Text)).GetComponent<Text>();
        // The text is not hit by raycasts, so a label laid over a button or input field does not
        // swallow its clicks.
        label.raycastTarget = false;
        label.text = text;
        return label;
    }

    public static EventSystem EventSystem()
    {
        return Obj("EventSystem", null, typeof(EventSystem)).GetComponent<EventSystem>();
    }

    public static Camera Camera(string name, Vector3 position, Vector3 euler, string tag = "MainCamera", Transform parent = null)
    {
        GameObject go = Obj(name, parent, typeof(Camera));
        go.tag = tag;
        go.transform.position = position;
        go.transform.eulerAngles = euler;
        return go.GetComponent<Camera>();
    }

    public static Sprite Sprite(string name)
    {
        Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static Material Material(string name)
    {
        return new Material(Shader.Find("Standard")) { name = name };
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        // The sample count is the seconds times the rate, truncated: 2 seconds gives 88200 mono
        // samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }
}
