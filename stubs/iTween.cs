// Stand-in for the iTween tweening plug-in: a small working tween.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these ease and loop types exist here; iTween has many more, such as pingPong looping.
    /// </summary>
    public enum EaseType { linear, easeOutQuad, easeInExpo, easeOutExpo, easeInOutExpo, easeOutBack }
    public enum LoopType { none, loop }

    enum Kind { Move, Rotate, Shake, Value }

    Kind kind;
    Hashtable args;
    float time = 1f, delay, elapsed;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    bool local, begun, dead;
    Vector3 from, to, start;
    Quaternion baseRotation;
    GameObject updateTarget, completeTarget;

    public static Hashtable Hash(params object[] pairs)
    {
        var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < pairs.Length; i += 2)
            h[pairs[i].ToString()] = pairs[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

    // Stops every tween on this object only, not on its children.
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null) return;
        var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        if (args != null)
            foreach (DictionaryEntry e in args) h[e.Key.ToString()] = e.Value;
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = h;
        if (h["time"] != null) t.time = Num("time", h);
        if (h["delay"] != null) t.delay = Num("delay", h);
        if (h["islocal"] != null) t.local = Convert.ToBoolean(h["islocal"]);
        if (h["easetype"] != null) t.ease = Pick(h["easetype"], t.ease);
        if (h["looptype"] != null) t.loop = Pick(h["looptype"], t.loop);
        t.updateTarget = h["onupdatetarget"] as GameObject ?? target;
        t.completeTarget = h["oncompletetarget"] as GameObject ?? target;
    }

    static float Num(string key, Hashtable h) { return Convert.ToSingle(h[key]); }

    static T Pick<T>(object value, T fallback) where T : struct
    {
        if (value is T v) return v;
        return Enum.TryParse(value.ToString(), true, out T parsed) ? parsed : fallback;
    }

    void Kill()
    {
        if (dead) return;
        dead = true;
        Destroy(this);
    }

    // Reads the start values when the delay is over, as the tween begins.
    void Begin()
    {
        switch (kind)
        {
            case Kind.Move:
                from = local ? transform.localPosition : transform.position;
                to = from;
                // Only the x, y and z keys set the target here; iTween's position, path and speed
                // keys are not read.
                if (args["x"] != null) to.x = Num("x", args);
                if (args["y"] != null) to.y = Num("y", args);
                if (args["z"] != null) to.z = Num("z", args);
                break;
            case Kind.Rotate:
                baseRotation = transform.rotation;
                from = Vector3.zero;
                to = new Vector3(args["x"] != null ? Num("x", args) : 0f, args["y"] != null ? Num("y", args) : 0f, args["z"] != null ? Num("z", args) : 0f);
                break;
            case Kind.Shake:
                start = local ? transform.localPosition : transform.position;
                to = new Vector3(args["x"] != null ? Num("x", args) : 0f, args["y"] != null ? Num("y", args) : 0f, args["z"] != null ? Num("z", args) : 0f);
                break;
            case Kind.Value:
                // Only numbers go through here, by Convert.ToSingle, where iTween also tweens
                // vectors, colors and rects.
                from = new Vector3(args["from"] != null ? Num("from", args) : 0f, 0f, 0f);
                to = new Vector3(args["to"] != null ? Num("to", args) : 0f, 0f, 0f);
                break;
        }
    }

    void Update()
    {
        if (dead) return;
        float dt = Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
            delay = 0f;
        }
        if (!begun) { Begin(); begun = true; }
        elapsed += dt;
        float p = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
        Apply(p);
        if (p < 1f) return;

        if (loop != LoopType.none && time > 0f)
        {
            elapsed -= time;
            Apply(0f);
            return;
        }
        Kill();
        object done = args["oncomplete"];
        // Only the callback name is sent; oncompleteparams is ignored here, unlike iTween.
        if (done != null && completeTarget != null) completeTarget.SendMessage(done.ToString());
    }

    void Apply(float p)
    {
        float e = Ease(ease, p);
        switch (kind)
        {
            case Kind.Move:
                Vector3 pos = local ? transform.localPosition : transform.position;
                Vector3 at = from + (to - from) * e;
                if (args["x"] != null) pos.x = at.x;
                if (args["y"] != null) pos.y = at.y;
                if (args["z"] != null) pos.z = at.z;
                SetPosition(pos);
                break;
            case Kind.Rotate:
                Vector3 r = from + (to - from) * e;
                transform.rotation = baseRotation * Quaternion.Euler(r.x, r.y, r.z);
                break;
            case Kind.Shake:
                if (p >= 1f) { SetPosition(start); break; }
                // Each frame takes a fresh random offset up to the full amount, where iTween's
                // shake dies down over the time.
                SetPosition(start + new Vector3(Jitter(to.x), Jitter(to.y), Jitter(to.z)));
                break;
            case Kind.Value:
                object name = args["onupdate"];
                if (name != null && updateTarget != null)
                    updateTarget.SendMessage(name.ToString(), from.x + (to.x - from.x) * e);
                break;
        }
    }

    void SetPosition(Vector3 v)
    {
        if (local) transform.localPosition = v;
        else transform.position = v;
    }

    static float Jitter(float amount) { return amount == 0f ? 0f : UnityEngine.Random.Range(-amount, amount); }

    static float Pow(float a, float b) { return (float)Math.Pow(a, b); }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInExpo: return t <= 0f ? 0f : Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : 1f - Pow(2f, 10f - 20f * t) / 2f;
            case EaseType.easeOutBack:
                float u = t - 1f, s = 1.70158f;
                return 1f + u * u * ((s + 1f) * u + s);
            default: return t;
        }
    }
}
