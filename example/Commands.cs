/*
 * Turns one typed line into an action on the scene. A click invokes a Button's onClick, and drag
 * and touch send the mouse and trigger messages that a player or a contact would cause. A key sits
 * in Input.keys for one Engine.Frame call. Objects are named by slash paths that Find resolves,
 * where #N picks the Nth sibling of a shared name, the same numbering that show prints. Each call
 * returns its reply, which is empty for a blank line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// Typed commands as the player's taps, drags and the physics contacts; `show` prints the screen.
public static class Commands
{
    public const string Help = "commands: click PATH | drag PATH TARGET | touch TRIGGER COLLIDER | key Escape | wait SECONDS | pause | show [PATH] | quit";

    public static string Run(string line)
    {
        // Runs of spaces collapse, so an argument cannot hold a space. Words beyond the ones a
        // command reads are ignored.
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        string cmd = a[0], arg = a.Length > 1 ? a[1] : null;
        // Any second word is looked up as a path, but only click, drag, touch and show use the
        // result. Click with no argument replies "no object " with nothing after it.
        GameObject go = arg == null ? null : Find(arg);
        if ((cmd == "click" || cmd == "drag" || cmd == "touch") && go == null) return "no object " + arg;
        switch (cmd)
        {
            case "click":
                var b = go.GetComponent<Button>();
                if (b == null) return "no button at " + arg;
                // The checks run in this order, so the reply names the first one that fails.
                if (!go.activeInHierarchy) return "cannot click " + arg + ": not active";
                if (!b.interactable) return "cannot click " + arg + ": not interactable";
                Engine.Frame(() => b.onClick.Invoke());
                return "clicked " + arg;
            case "drag":
            case "touch":
                var other = a.Length > 2 ? Find(a[2]) : null;
                if (other == null) return "no object " + (a.Length > 2 ? a[2] : "given");
                if (cmd == "drag")
                    Engine.Frame(() =>
                    {
                        go.SendMessage("OnMouseDown");
                        // The mouse moves to the target's world position before OnMouseDrag and
                        // OnMouseUp, so those handlers read the drop point.
                        Input.mousePosition = other.transform.position;
                        go.SendMessage("OnMouseDrag");
                        go.SendMessage("OnMouseUp");
                    });
                else
                {
                    var coll = other.GetComponent<Collider2D>();
                    if (coll == null) return "no Collider2D at " + a[2];
                    Engine.Frame(() => go.SendMessage("OnTriggerEnter2D", coll));
                }
                // a[2] exists here, because other is only non-null when a third word was given.
                return cmd + " " + arg + " " + a[2];
            case "key":
                if (!Enum.TryParse(arg, out KeyCode key)) return "unknown key " + arg;
                Input.keys.Add(key);
                Engine.Frame();
                Input.keys.Remove(key);
                return "key " + key;
            case "wait":
                // Invariant culture, so 0.5 is half a second in any locale.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) return "wait SECONDS";
                Engine.Run(s);
                return "waited " + arg + " s";
            case "pause":
                Engine.Pause();
                return "paused and resumed";
            case "show":
                if (arg != null && (go == null || !go.activeInHierarchy)) return "not on screen: " + arg;
                var sb = new StringBuilder();
                // The top label is the path's last segment, #N included. With no path every root
                // is printed, and Show drops the inactive ones.
                if (go != null) Show(sb, go.transform, 0, arg.Substring(arg.LastIndexOf('/') + 1));
                else foreach (var r in Scene.Roots) Show(sb, r.transform, 0, r.name);
                return sb.ToString().TrimEnd();
            case "quit":
                Engine.Quit();
                return "quit, game saved";
        }
        return "unknown command. " + Help;
    }

    static IEnumerable<Transform> Kids(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    // "Canvas/Shop/Content/Entry(Clone)#2/button": names from an active root; #N picks the Nth of a name
    public static GameObject Find(string path)
    {
        Transform t = null;
        var parts = path.Split('/');
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i], n = part;
            int h = part.LastIndexOf('#'), k = 1;
            // A failed TryParse leaves k at 0, hence the reset to 1; a # at index 0 stays part of
            // the name. For Entry(Clone)#2, n is Entry(Clone) and Skip(1) takes the second match;
            // #0 or a negative number skips nothing.
            if (h > 0 && int.TryParse(part.Substring(h + 1), out k)) n = part.Substring(0, h); else k = 1;
            // Only the first segment is limited to active roots; deeper segments search every
            // direct child, inactive ones too.
            var pool = t == null ? Scene.Roots.Where(g => g.activeInHierarchy).Select(g => g.transform) : Kids(t);
            t = pool.Where(c => c.name == n).Skip(k - 1).FirstOrDefault();
            // A first segment that matches no active root falls back to GameObject.Find, using the
            // name stripped of #N.
            if (t == null && i == 0) t = GameObject.Find(n)?.transform;
            if (t == null) return null;
        }
        return t.gameObject;
    }

    static void Show(StringBuilder sb, Transform t, int depth, string label)
    {
        var go = t.gameObject;
        if (!go.activeInHierarchy || go.hideFlags != HideFlags.None) return;
        sb.Append(' ', depth * 2).Append(label);
        var text = go.GetComponent<Text>();
        var image = go.GetComponent<Image>();
        var button = go.GetComponent<Button>();
        var slider = go.GetComponent<Slider>();
        if (text != null) sb.Append(" \"").Append(text.text).Append('"');
        if (image != null && image.sprite != null) sb.Append(" [").Append(image.sprite.name).Append(']');
        // An object with both a Text and an Image reports the Text's colour. White at full alpha
        // is not printed.
        Graphic g = text != null ? text : image;
        if (g != null && (g.color.r != 1 || g.color.g != 1 || g.color.b != 1 || g.color.a != 1)) sb.Append(' ').Append(g.color);
        if (button != null) sb.Append(button.interactable ? " (button)" : " (button, off)");
        if (slider != null) sb.Append(" <").Append(slider.value).Append('/').Append(slider.maxValue).Append('>');
        var sc = t.localScale;
        if (sc.x != 1 || sc.y != 1 || sc.z != 1) sb.Append(" scale ").Append(sc);
        // An object at or above Screen.height is marked off-screen, and its children are left out.
        if (t.position.y >= Screen.height) { sb.Append(" (off-screen)\n"); return; }
        sb.Append('\n');
        var kids = Kids(t).ToList();
        foreach (var kid in kids)
        {
            // Numbering counts every sibling of that name in child order, inactive ones included,
            // so the label matches what Find picks for #N.
            var same = kids.Where(k => k.name == kid.name).ToList();
            Show(sb, kid, depth + 1, same.Count > 1 ? kid.name + "#" + (same.IndexOf(kid) + 1) : kid.name);
        }
    }
}
