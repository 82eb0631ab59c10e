using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: starts the scene, runs the frames and turns typed commands into taps and clicks.
/// </summary>
public class Host
{
    /// <summary>Frames wait for real time, as on a device; off for tests.</summary>
    public bool RealTime;

    readonly Stopwatch m_Clock = Stopwatch.StartNew();
    double m_NextFrame;

    public Host(string dataPath)
    {
        GameScene.Create(dataPath);
        Engine.Load();
        Frames(0.1f);
    }

    public void Frames(float seconds)
    {
        int n = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
        for (int i = 0; i < n && !Engine.QuitRequested; i++)
        {
            if (RealTime)
            {
                m_NextFrame = Math.Max(m_NextFrame, m_Clock.Elapsed.TotalSeconds) + Engine.FrameTime;
                var wait = m_NextFrame - m_Clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            Engine.Step();
        }
    }

    /// <summary>Runs one typed command; returns false for an unknown or malformed one.</summary>
    public bool Run(string line)
    {
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return true;
        try
        {
            switch (a[0])
            {
                case "click": return Click(a[1]);
                case "tap": Tap(F(a[1]), F(a[2]), 0f); return true;
                case "hold": Tap(F(a[1]), F(a[2]), F(a[3])); return true;
                case "drag": return Drag(a[1], F(a[2]));
                case "key" when a[1] == "escape":
                    Input.KeyDown(KeyCode.Escape);
                    Frames(0.5f);
                    return true;
                case "pause":
                case "resume":
                    Engine.ApplicationPause(a[0] == "pause");
                    Frames(0.1f);
                    return true;
                case "wait": Frames(F(a[1])); return true;
                case "show": Console.Write(Show()); return true;
                case "quit": Engine.Quit(); return true;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
        }
        Console.WriteLine("commands: click NAME | tap X Y | hold X Y SECONDS | drag NAME DX | key escape | pause | resume | wait SECONDS | show | quit");
        return false;
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>The active object of that name (or path "A/B"), the topmost when there are several.</summary>
    public static GameObject Find(string name)
    {
        return Engine.Objects().LastOrDefault(go => go.activeInHierarchy && PathOf(go).EndsWith("/" + name));
    }

    static string PathOf(GameObject go)
    {
        var path = "";
        for (var t = go.transform; t != null; t = t.parent) path = "/" + t.name + path;
        return path;
    }

    bool Click(string name)
    {
        var target = Find(name);
        if (target == null)
        {
            Console.WriteLine("no active object named " + name);
            return false;
        }
        Input.PointerDown(Input.mousePosition, true);
        Frames(0);
        Input.PointerUp();
        Engine.Next(() => Engine.Execute<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData())));
        Frames(0.5f);
        return true;
    }

    void Tap(float x, float y, float hold)
    {
        Input.PointerDown(new Vector3(x, y, 0), false);
        Frames(hold);
        Input.PointerUp();
        Frames(0.5f);
    }

    bool Drag(string name, float dx)
    {
        var target = Find(name);
        if (target == null)
        {
            Console.WriteLine("no active object named " + name);
            return false;
        }
        Engine.Execute<IBeginDragHandler>(target, h => h.OnBeginDrag(new PointerEventData()));
        for (int i = 0; i < 5; i++)
        {
            Engine.Execute<IDragHandler>(target, h => h.OnDrag(new PointerEventData { delta = new Vector2(dx / 5, 0) }));
            Frames(0);
        }
        Engine.Execute<IEndDragHandler>(target, h => h.OnEndDrag(new PointerEventData()));
        Frames(1.5f);
        return true;
    }

    /// <summary>The active panels with their visible texts, then the mosquitoes, power-ups and hands in screen pixels.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        var canvas = Engine.Objects().FirstOrDefault(go => go.name == "Canvas");
        if (canvas != null)
        {
            foreach (Transform panel in Children(canvas.transform))
            {
                if (!panel.gameObject.activeInHierarchy || panel.name == "IceFrame") continue;
                sb.Append("[").Append(panel.name).AppendLine("]");
                Describe(panel, "", sb);
            }
            var ice = canvas.transform.Find("IceFrame").GetComponent<Image>().color.a;
            if (ice > 0) sb.AppendLine("frost: " + ice.ToString("0.00", CultureInfo.InvariantCulture));
        }
        if (GameContext.inGame)
        {
            sb.AppendLine("energy: " + UIManager.Instance.InGameUI.CurrentEnergy().ToString("0.#", CultureInfo.InvariantCulture)
                + (GameContext.inFever ? " (fever)" : ""));
        }
        foreach (var m in GameObject.FindGameObjectsWithTag("Mosquito")) sb.AppendLine("mosquito " + m.name + " " + Pixels(m.transform.position));
        var props = Engine.Objects().FirstOrDefault(go => go.name == "Props");
        foreach (Transform p in Children(props.transform))
        {
            sb.AppendLine("power-up " + p.name + " " + Pixels(p.position) + (p.GetComponent<BoxCollider2D>().enabled ? "" : " (used)"));
        }
        var effects = Engine.Objects().Where(go => go.activeInHierarchy && go.transform.parent == null && (go.GetComponent<ScoreTipsController>() != null || go.name == "Awesome"))
            .Select(go => go.name == "Awesome" ? go.GetComponent<SpriteRenderer>().sprite.name : go.name.Replace("(Clone)", "")).ToList();
        if (effects.Count > 0) sb.AppendLine("effects: " + string.Join(" ", effects));
        var hands = SceneManager.Instance == null ? null : SceneManager.Instance.CurHand;
        if (hands != null && hands.activeInHierarchy)
        {
            var c = hands.GetComponent<HandsContoller>();
            sb.AppendLine("hands " + GameContext.handsStatus + ": left " + Pixels(c.LeftHandTopPoint.parent.position) + ", right " + Pixels(c.RightHandTopPoint.parent.position)
                + ", size " + hands.transform.localScale.x.ToString("0.##", CultureInfo.InvariantCulture));
        }
        var sounds = Engine.Objects().SelectMany(go => go.GetComponentsInChildren<AudioSource>())
            .Where(s => s.isPlaying && s.clip != null && s.gameObject.activeInHierarchy).Select(s => s.clip.name).Distinct();
        sb.AppendLine("sounds: " + string.Join(" ", sounds) + (AudioListener.volume == 0 ? " (sound off)" : "") + (AudioListener.pause ? " (paused)" : "")
            + (Time.timeScale != 1 ? " time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture) : ""));
        return sb.ToString();
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    static void Describe(Transform t, string path, StringBuilder sb)
    {
        foreach (var child in Children(t))
        {
            if (!child.gameObject.activeInHierarchy || OutOfView(child)) continue;
            var p = path + child.name;
            var text = child.GetComponent<Text>();
            var button = child.GetComponent<Button>();
            var toggle = child.GetComponent<Toggle>();
            var image = child.GetComponent<Image>();
            if (text != null && text.text != "") sb.AppendLine("  " + p + ": " + text.text);
            else if (button != null) sb.AppendLine("  " + p + (button.interactable && button.enabled ? "" : " (disabled)") + (image.sprite != null ? " " + image.sprite.name : ""));
            else if (toggle != null) sb.AppendLine("  " + p + ": " + (toggle.isOn ? "on" : "off"));
            else if (image != null && image.sprite != null) sb.AppendLine("  " + p + ": " + image.sprite.name);
            Describe(child, p + "/", sb);
        }
    }

    /// <summary>A card of a scrolled list that lies outside its viewport.</summary>
    static bool OutOfView(Transform t)
    {
        var content = t.parent;
        var scroll = content == null || content.parent == null ? null : content.parent.GetComponent<ScrollRect>();
        if (scroll == null || scroll.content != content) return false;
        float x = content.localPosition.x + t.localPosition.x;
        return Math.Abs(x) > ((RectTransform)scroll.transform).sizeDelta.x / 2;
    }

    static string Pixels(Vector3 world)
    {
        var s = Camera.main.WorldToScreenPoint(world);
        return "at " + Math.Round(s.x) + " " + Math.Round(s.y);
    }
}
