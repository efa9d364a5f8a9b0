/*
 * Reads input commands line by line and turns each into pointer, touch, key, scroll or pause input
 * that the game then sees, advancing the engine frame by frame after each step. The pointer field
 * links the mouse commands: Down, Move and Press record a position, and Up releases the button
 * wherever the pointer last was. Commands can aim at "@Name" objects, which Find and PointOf turn
 * into screen points, and "print" writes a text dump of the active hierarchy built by the static
 * Print methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The touch screen's stand-in: plays an input script, one command a line (see README.md), and prints the
/// active scene when asked — the renderer's stand-in. Tests drive the game through the same commands.
/// </summary>
public class InputScript
{
    private readonly TextWriter output;
    /// <summary>
    /// The last pointer position set by Down, Move or Press; Up releases the mouse button here, so
    /// a release always happens where the pointer last was.
    /// </summary>
    private Vector3 pointer;

    public InputScript(TextWriter output = null)
    {
        this.output = output ?? Console.Out;
    }

    public void Run(TextReader reader)
    {
        string line;
        // Each line runs to completion, including all the frames it waits, before the next line is
        // read.
        while ((line = reader.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>Runs one command line; blank lines and lines starting with # do nothing.</summary>
    public void Do(string line)
    {
        // Runs of spaces and tabs count as one separator, so indented lines work; "#" is checked
        // on the first word, so both "# note" and "#note" are skipped.
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        string[] rest = words.Skip(1).ToArray();
        int used;
        switch (words[0])
        {
            case "wait": Wait(Number(rest, 0, 1)); break;
            case "down": Down(Point(rest, 0)); break;
            case "move": Move(Point(rest, 0)); break;
            case "up": Up(); break;
            case "tap": Tap(Point(rest, 0)); break;
            case "drag":
                // A point uses one word for "@Name" or two for "X Y", so each later argument
                // starts after the words already used: "drag 10 20 @Slot 5" reads the start from
                // words 0 and 1, the end from word 2, and 5 steps from word 3.
                Vector3 from = Point(rest, 0, out used);
                int usedTo;
                Vector3 to = Point(rest, used, out usedTo);
                Drag(from, to, (int)Number(rest, used + usedTo, 10));
                break;
            case "pinch":
                Vector3 centre = Point(rest, 0, out used);
                // Without numbers a pinch widens from 100 to 200 pixels over 10 steps.
                Pinch(centre, Number(rest, used, 100), Number(rest, used + 1, 200), (int)Number(rest, used + 2, 10));
                break;
            case "pan":
                Vector3 start = Point(rest, 0, out used);
                Pan(start, new Vector2(Number(rest, used, 0), Number(rest, used + 1, 0)), (int)Number(rest, used + 2, 10));
                break;
            case "press":
                Vector3 at = Point(rest, 0, out used);
                Press(at, Number(rest, used, 1));
                break;
            case "type":
                Vector3 field = Point(rest, 0, out used);
                Type(field, string.Join(" ", rest.Skip(used)));
                break;
            // These commands hold one frame afterwards so that the game reads the new state before
            // the next command.
            case "scroll": Input.SetScroll(Number(rest, 0, 0)); Wait(1); break;
            // Key names are matched without regard to case, so "key escape" works; a missing key
            // name throws.
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest[0], true)); Wait(1); break;
            // Both "pause" and "pause on" send true; only "off" sends false.
            case "pause": Engine.Broadcast("OnApplicationPause", rest.Length == 0 || rest[0] != "off"); Wait(1); break;
            case "print": output.Write(Print()); break;
            default: throw new FormatException("Unknown input command: " + line);
        }
    }

    public void Wait(float frames)
    {
        // Fractional counts are truncated, so "wait 2.7" runs 2 frames; "wait" alone runs 1.
        Engine.Run((int)frames);
    }

    public void Down(Vector3 at)
    {
        pointer = at;
        Input.SetMouse(at, true);
        Wait(1);
    }

    public void Move(Vector3 at)
    {
        pointer = at;
        // The button state is kept, so a move without a preceding down is a hover, not a drag.
        Input.SetMouse(at, Input.GetMouseButton(0));
        Wait(1);
    }

    public void Up()
    {
        Input.SetMouse(pointer, false);
        Wait(1);
    }

    public void Tap(Vector3 at)
    {
        Down(at);
        Up();
    }

    public void Tap(string target)
    {
        Tap(PointOf(target));
    }

    public void Drag(Vector3 from, Vector3 to, int steps = 10)
    {
        Down(from);
        for (int i = 1; i <= steps; i++)
        {
            // Moves start at i = 1 and end at i = steps, so the last move lands exactly on the
            // target: 10 steps from (0,0) to (100,0) move through 10, 20, … 100.
            Move(Vector3.Lerp(from, to, i / (float)steps));
        }
        Up();
    }

    /// <summary>A hard press (3D touch) held for the given seconds.</summary>
    public void Press(Vector3 at, float seconds)
    {
        Input.SetMouse(at, true);
        pointer = at;
        // Seconds become frames, with at least one: 1 second at a 1/60 step gives 60 frames, and 0
        // seconds still gives 1.
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameStep));
        for (int i = 0; i < frames; i++)
        {
            // The touch is set again on every frame, with its pressure at its maximum.
            Input.SetTouches(new Touch { position = at, pressure = 3f, maximumPossiblePressure = 3f });
            Wait(1);
        }
        // Touches are cleared before Up, so the release frame has no touch left.
        Input.SetTouches();
        Up();
    }

    /// <summary>Two fingers around a point, moving from one distance apart to another.</summary>
    public void Pinch(Vector3 centre, float fromDistance, float toDistance, int steps = 10)
    {
        float last = fromDistance;
        for (int i = 0; i <= steps; i++)
        {
            float d = Mathf.Lerp(fromDistance, toDistance, i / (float)steps);
            // Each finger moves half the change in distance, outwards or inwards, and the first
            // frame has no delta: 100 to 200 over 10 steps gives distances 100, 110, … 200, with
            // the left finger moving -5 and the right +5 per frame.
            float change = i == 0 ? 0f : (d - last) / 2f;
            last = d;
            Input.SetTouches(
                new Touch { position = (Vector2)centre + new Vector2(-d / 2f, 0f), deltaPosition = new Vector2(-change, 0f), pressure = 1f, maximumPossiblePressure = 1f },
                new Touch { position = (Vector2)centre + new Vector2(d / 2f, 0f), deltaPosition = new Vector2(change, 0f), pressure = 1f, maximumPossiblePressure = 1f });
            Wait(1);
        }
        Input.SetTouches();
        Wait(1);
    }

    /// <summary>Two fingers moving together by the given offset.</summary>
    public void Pan(Vector3 start, Vector2 offset, int steps = 10)
    {
        // The offset is split evenly, and steps + 1 frames are sent, the first at the start with
        // zero delta; the two fingers stay 100 pixels apart horizontally.
        Vector2 step = offset / steps;
        for (int i = 0; i <= steps; i++)
        {
            Vector2 at = (Vector2)start + step * i;
            Vector2 delta = i == 0 ? Vector2.zero : step;
            Input.SetTouches(
                new Touch { position = at + new Vector2(-50f, 0f), deltaPosition = delta, pressure = 1f, maximumPossiblePressure = 1f },
                new Touch { position = at + new Vector2(50f, 0f), deltaPosition = delta, pressure = 1f, maximumPossiblePressure = 1f });
            Wait(1);
        }
        Input.SetTouches();
        Wait(1);
    }

    /// <summary>What the touch keyboard does on the text field at a point: sets its text and ends the edit. A field
    /// that cannot be used takes nothing.</summary>
    public void Type(Vector3 at, string text)
    {
        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = at }, hits);
        // Only the first hit is used, together with the nearest InputField on it or above it.
        InputField field = hits.Count > 0 ? hits[0].gameObject.GetComponentInParent<InputField>() : null;
        if (field != null && field.isActiveAndEnabled && field.IsInteractable())
        {
            field.text = text;
            // onEndEdit is invoked directly so that its listeners run as they would when the
            // keyboard closes.
            field.onEndEdit.Invoke(text);
        }
        Wait(1);
    }

    /// <summary>The screen point of an active object: the centre of its UI rectangle, or where the event
    /// camera shows its collider (or its position).</summary>
    public static Vector3 PointOf(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            throw new ArgumentException("No active object named " + name);
        }
        return PointOf(go);
    }

    public static Vector3 PointOf(GameObject go)
    {
        RectTransform rect = go.transform as RectTransform;
        if (rect != null)
        {
            return rect.screenRect.center;
        }
        PhysicsRaycaster raycaster = (PhysicsRaycaster)UnityEngine.Object.FindObjectOfType(typeof(PhysicsRaycaster));
        // The physics raycaster's event camera is preferred; without one, Camera.main is used.
        Camera camera = raycaster != null && raycaster.eventCamera != null ? raycaster.eventCamera : Camera.main;
        Collider collider = go.GetComponentInChildren<Collider>();
        // The collider's bounds centre is aimed at, when there is one, rather than the transform's
        // pivot; the depth of the screen point is then dropped.
        Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
        Vector3 screen = camera.WorldToScreenPoint(world);
        return new Vector3(screen.x, screen.y, 0f);
    }

    /// <summary>An active scene object by name, or by a path of names such as "Menu/Slot1".</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // The last name is matched first, then the parents are compared upwards; a path need not
        // reach the root, so "Menu/Slot1" matches any Slot1 whose parent is Menu, and the first
        // such object found wins.
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
        {
            if (go.name != names[names.Length - 1])
            {
                continue;
            }
            Transform t = go.transform.parent;
            int i = names.Length - 2;
            for (; i >= 0 && t != null && t.name == names[i]; i--)
            {
                t = t.parent;
            }
            if (i < 0)
            {
                return go;
            }
        }
        return null;
    }

    /// <summary>The active scene as text: each active object with its position, its rotation when turned, a light's
    /// intensity, an audio source's clip, volume and whether it plays, and the active UI texts.</summary>
    public static string Print()
    {
        StringBuilder text = new StringBuilder("scene " + Application.loadedLevelName + ", frame " + Engine.FrameCount + "\n");
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            Print(root, 1, text);
        }
        return text.ToString();
    }

    private static void Print(Transform t, int depth, StringBuilder text)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        text.Append(new string(' ', depth * 2)).Append(t.name).Append(' ').Append(t.position.ToString());
        // Rotation is printed only when it is not zero, which keeps unrotated objects on short
        // lines.
        if (t.eulerAngles != Vector3.zero)
        {
            text.Append(" rotation ").Append(t.eulerAngles.ToString());
        }
        Light light = t.GetComponent<Light>();
        if (light != null)
        {
            text.Append(" light ").Append(light.intensity.ToString("0.##", CultureInfo.InvariantCulture));
        }
        AudioSource audio = t.GetComponent<AudioSource>();
        if (audio != null)
        {
            // The format leaves out the minus sign and prints zero as "0": 0.5 prints "0.5", and 1
            // prints "1".
            text.Append(" audio ").Append(audio.clip != null ? audio.clip.name : "none").Append(" volume ")
                .Append(audio.volume.ToString("0.##;0.##;0", CultureInfo.InvariantCulture)).Append(audio.isPlaying ? " playing" : " stopped");
        }
        Text label = t.GetComponent<Text>();
        if (label != null && label.enabled)
        {
            text.Append(" \"").Append(label.text).Append('"');
        }
        text.Append('\n');
        // Children follow in sibling order, each level indented two more spaces.
        foreach (Transform child in t)
        {
            Print(child, depth + 1, text);
        }
    }

    private Vector3 Point(string[] words, int index)
    {
        int used;
        return Point(words, index, out used);
    }

    /// <summary>"X Y" in screen pixels, or "@Name" for an object.</summary>
    private Vector3 Point(string[] words, int index, out int used)
    {
        // "@Name" takes one word and "X Y" takes two; a missing Y becomes 0.
        if (words[index].StartsWith("@"))
        {
            used = 1;
            return PointOf(words[index].Substring(1));
        }
        used = 2;
        return new Vector3(Number(words, index, 0), Number(words, index + 1, 0), 0f);
    }

    private static float Number(string[] words, int index, float fallback)
    {
        // The invariant culture reads "1.5" the same under any locale; a missing word gives the
        // fallback, while a malformed one throws.
        return index < words.Length ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;
    }
}
