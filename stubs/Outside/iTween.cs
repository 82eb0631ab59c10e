// Replacement of the iTween tweening library: a component on the target that tweens its position,
// rotation or scale over "time" on the frame loop (scaled time), then sends "oncomplete" (with
// "oncompleteparams") to "oncompletetarget", or, with looptype pingPong, goes back and forth.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }
    public enum LoopType { none, pingPong }

    enum Kind { Position, Scale, Rotation }

    Kind m_Kind;
    Vector3 m_From;
    Vector3 m_To;
    Quaternion m_StartRotation;
    float m_Time;
    float m_Elapsed;
    bool m_Stopped;
    Hashtable m_Args;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        // An odd trailing argument is dropped silently here; iTween's Hash logs an error and
        // returns null for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Position, target.transform.position, (Vector3)args["position"]);
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        var to = target.transform.position;
        target.transform.position = (Vector3)args["position"];
        Launch(target, args, Kind.Position, (Vector3)args["position"], to);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, target.transform.localScale, (Vector3)args["scale"]);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        var to = target.transform.localScale;
        target.transform.localScale = (Vector3)args["scale"];
        Launch(target, args, Kind.Scale, (Vector3)args["scale"], to);
    }

    /// <summary>"z" is in whole turns.</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        // Only "z" is read; iTween's RotateBy also takes "x", "y" and "amount".
        float turns = args.ContainsKey("z") ? Convert.ToSingle(args["z"]) : 0f;
        Launch(target, args, Kind.Rotation, Vector3.zero, new Vector3(0, 0, turns * 360f));
    }

    /// <summary>Stops every tween in the scene.</summary>
    public static void Stop()
    {
        foreach (var t in FindAll()) t.End();
    }

    static iTween[] FindAll()
    {
        var list = new System.Collections.Generic.List<iTween>();
        foreach (var go in Engine.Objects())
        {
            if (go.transform.parent == null) list.AddRange(go.GetComponentsInChildren<iTween>());
        }
        return list.ToArray();
    }

    static void Launch(GameObject target, Hashtable args, Kind kind, Vector3 from, Vector3 to)
    {
        // A new tween of a kind replaces the running one of that kind on the same object.
        foreach (var old in target.GetComponentsInChildren<iTween>())
        {
            if (old.gameObject == target && old.m_Kind == kind) old.End();
        }
        var tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_From = from;
        tween.m_To = to;
        tween.m_StartRotation = target.transform.localRotation;
        tween.m_Time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_Args = args;
    }

    void End()
    {
        m_Stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (m_Stopped) return;
        // Always scaled time with no wait: "delay" and "ignoretimescale" are not read, though
        // iTween honours both.
        m_Elapsed += Time.deltaTime;
        float p = m_Time <= 0f ? 1f : m_Elapsed / m_Time;
        bool pingPong = m_Args.ContainsKey("looptype") && (LoopType)m_Args["looptype"] == LoopType.pingPong;
        if (pingPong)
        {
            int cycle = (int)Mathf.Floor(p);
            p = cycle % 2 == 0 ? p - cycle : 1f - (p - cycle);
        }
        Apply(Mathf.Min(p, 1f));
        if (pingPong || p < 1f) return;
        End();
        if (m_Args.ContainsKey("oncomplete"))
        {
            var target = m_Args["oncompletetarget"] as GameObject ?? gameObject;
            target.SendMessage((string)m_Args["oncomplete"], m_Args["oncompleteparams"]);
        }
    }

    void Apply(float t)
    {
        // Always linear: "easetype" is not read, while iTween shapes the motion by the given ease
        // type.
        var v = m_From + (m_To - m_From) * t;
        switch (m_Kind)
        {
            case Kind.Position: transform.position = v; break;
            case Kind.Scale: transform.localScale = v; break;
            case Kind.Rotation: transform.localRotation = m_StartRotation * Quaternion.Euler(v.x, v.y, v.z); break;
        }
    }
}
