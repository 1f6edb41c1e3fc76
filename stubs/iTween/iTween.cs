// Stand-in for the iTween asset (ScaleTo, RotateTo, MoveBy, Hash, EaseType): only what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween living on the object it moves, advanced each frame by game time. Arguments come from
/// Hash, keys in any case: scale, x, y, z, time, easetype, looptype ("loop" or
/// "pingPong"), oncomplete (sent by name to the object at the end of each run). A new tween of
/// the same kind on an object replaces the running one.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutCubic, easeInOutSine }

    private enum Kind { Scale, Rotate, Move }
    private enum Loop { Loop, PingPong }

    private Kind m_kind;
    private Vector3 m_from, m_to;
    private float m_time, m_elapsed;
    private EaseType m_ease;
    private Loop m_loop;
    private bool m_reverse;
    private string m_onComplete;

    /// <summary>The arguments as key, value, key, value...</summary>
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>Scales to "scale" in local scale.</summary>
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

    /// <summary>Rotates to the x/y/z local Euler angles.</summary>
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }

    /// <summary>Moves by x/y/z units in world space.</summary>
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }

    private static void Launch(GameObject target, Hashtable hash, Kind kind)
    {
        var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in hash) args[e.Key.ToString()] = e.Value;

        iTween tween = null;
        foreach (var t in target.GetComponents<iTween>())
            if (t.m_kind == kind) { tween = t; break; }
        if (tween == null) tween = target.AddComponent<iTween>();
        tween.m_kind = kind;
        tween.Begin(args);
    }

    private void Begin(Dictionary<string, object> args)
    {
        m_from = Current();
        switch (m_kind)
        {
            case Kind.Scale:
                m_to = (Vector3)args["scale"];
                break;
            case Kind.Rotate:
                m_to = XYZ(args, m_from);
                break;
            default:
                m_to = m_from + XYZ(args, Vector3.zero);
                break;
        }
        m_time = Convert.ToSingle(args["time"]);
        m_ease = (EaseType)args["easetype"];
        string loop = args["looptype"].ToString();
        m_loop = string.Equals(loop, "loop", StringComparison.OrdinalIgnoreCase) ? Loop.Loop
            : Loop.PingPong;
        m_onComplete = args.ContainsKey("oncomplete") ? args["oncomplete"] as string : null;
        m_elapsed = 0f;
        m_reverse = false;
    }

    private void Update()
    {
        m_elapsed += Time.deltaTime;
        float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
        Apply(m_reverse ? 1f - t : t);
        if (t < 1f) return;

        // End of a run: loop back to the start, or turn round; then the callback, which
        // may start a new tween in place of this one.
        m_elapsed = 0f;
        switch (m_loop)
        {
            case Loop.Loop: Apply(0f); break;
            case Loop.PingPong: m_reverse = !m_reverse; break;
        }
        if (!string.IsNullOrEmpty(m_onComplete)) gameObject.SendMessage(m_onComplete);
    }

    // Sets the value at progress p (0 = start, 1 = end) along the eased curve.
    private void Apply(float p)
    {
        Vector3 value = Vector3.Lerp(m_from, m_to, Ease(p));
        switch (m_kind)
        {
            case Kind.Scale: transform.localScale = value; break;
            case Kind.Rotate:
                transform.localEulerAngles = value;
                break;
            default: transform.position = value; break;
        }
    }

    private Vector3 Current()
    {
        switch (m_kind)
        {
            case Kind.Scale: return transform.localScale;
            case Kind.Rotate: return transform.localEulerAngles;
            default: return transform.position;
        }
    }

    private float Ease(float t)
    {
        switch (m_ease)
        {
            case EaseType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
            case EaseType.easeInOutSine:
                return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            default:
                return t;
        }
    }

    // v with its x, y and z replaced by those given.
    private static Vector3 XYZ(Dictionary<string, object> args, Vector3 v)
    {
        if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }
}
