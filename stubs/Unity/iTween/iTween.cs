// Stand-in for the iTween plugin's iTween (headless stand-in): each MoveTo/ScaleTo/RotateTo/
// RotateAdd adds an iTween component to the target that, on the frame loop, waits its delay, takes
// the target's start value, moves it along the ease over its time (scaled time), sets the end value
// exactly at the end and then calls "oncomplete": a delegate, or a method found by name on the
// scripts of "oncompletetarget" (the target by default) with "oncompleteparams". Argument names are
// not case sensitive. A tween of the same kind starting (after its delay) on a target stops the one
// running there, and the static calls return the component, as this game's copy of iTween does.
using System;
using System.Collections;
using UnityEngine;
using UnityStandIn;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic
    }

    private enum Kind { Move, Scale, Rotate, RotateAdd }

    private Kind kind;
    private Hashtable args;
    private float time;
    private float delay;
    private EaseType ease;
    private bool isLocal;
    private bool running;
    private bool finished;
    private float elapsed;
    private Vector3 from;
    private Vector3 to;
    private Vector3[] points;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return table;
        }
        for (var i = 0; i < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Nothing needs warming up in the stand-in.</summary>
    public static void Init(GameObject target)
    {
    }

    public static iTween MoveTo(GameObject target, Hashtable args) { return Launch(target, args, Kind.Move); }

    public static iTween ScaleTo(GameObject target, Hashtable args) { return Launch(target, args, Kind.Scale); }

    public static iTween ScaleTo(GameObject target, Vector3 scale, float time)
    {
        return Launch(target, Hash("scale", scale, "time", time), Kind.Scale);
    }

    public static iTween RotateTo(GameObject target, Hashtable args) { return Launch(target, args, Kind.Rotate); }

    public static iTween RotateAdd(GameObject target, Hashtable args) { return Launch(target, args, Kind.RotateAdd); }

    /// <summary>Stops every tween on the target at once, where they are, without their oncomplete.</summary>
    public static void Stop(GameObject target)
    {
        if (target == null)
            return;
        foreach (var tween in target.GetComponents<iTween>())
            tween.Dispose();
    }

    /// <summary>The point at percent (0..1) of a Catmull-Rom curve through the path's points.</summary>
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path == null || path.Length == 0)
            return Vector3.zero;
        if (path.Length == 1)
            return path[0];
        var n = path.Length;
        var pts = new Vector3[n + 2];
        Array.Copy(path, 0, pts, 1, n);
        pts[0] = path[0] + (path[0] - path[1]);
        pts[n + 1] = path[n - 1] + (path[n - 1] - path[n - 2]);
        var sections = n - 1;
        var t = Mathf.Clamp01(percent);
        var i = Math.Min((int)Math.Floor(t * sections), sections - 1);
        var u = t * sections - i;
        Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    /// <summary>A gizmo in the editor; nothing to draw headless.</summary>
    public static void DrawPath(Vector3[] path, Color color)
    {
    }

    private static iTween Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null)
            return null;
        var clean = new Hashtable();
        if (args != null)
            foreach (DictionaryEntry e in args)
                clean[e.Key is string ? ((string)e.Key).ToLowerInvariant() : e.Key] = e.Value;
        var tween = target.AddComponent<iTween>();
        tween.Setup(kind, clean);
        return tween;
    }

    private void Setup(Kind tweenKind, Hashtable tweenArgs)
    {
        kind = tweenKind;
        args = tweenArgs;
        time = Float("time", 1f);
        delay = Float("delay", 0f);
        isLocal = args["islocal"] is bool && (bool)args["islocal"];
        ease = EaseType.easeOutExpo;
        var e = args["easetype"];
        if (e is EaseType)
            ease = (EaseType)e;
        else if (e is string)
        {
            EaseType parsed;
            if (Enum.TryParse((string)e, true, out parsed))
                ease = parsed;
        }
    }

    private float Float(string key, float fallback)
    {
        var v = args[key];
        if (v == null)
            return fallback;
        try
        {
            return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return fallback;
        }
    }

    private Vector3 Target(Vector3 start, string vectorKey, Func<Transform, Vector3> ofTransform)
    {
        var end = start;
        var v = args[vectorKey];
        if (v is Vector3)
            end = (Vector3)v;
        else if (v is Vector2)
            end = new Vector3(((Vector2)v).x, ((Vector2)v).y, start.z);
        else if (v is Transform)
            end = ofTransform((Transform)v);
        if (args.ContainsKey("x"))
            end.x = Float("x", end.x);
        if (args.ContainsKey("y"))
            end.y = Float("y", end.y);
        if (args.ContainsKey("z"))
            end.z = Float("z", end.z);
        return end;
    }

    private static Kind Family(Kind k) { return k == Kind.RotateAdd ? Kind.Rotate : k; }

    private void Begin()
    {
        foreach (var other in GetComponents<iTween>())
            if (other != this && other.running && !other.finished && Family(other.kind) == Family(kind))
                other.Dispose();
        var t = transform;
        switch (kind)
        {
            case Kind.Move:
                from = isLocal ? t.localPosition : t.position;
                var path = args["path"];
                if (path is Vector3[] || path is Transform[])
                {
                    var given = path as Vector3[] ?? Array.ConvertAll((Transform[])path, p => isLocal ? p.localPosition : p.position);
                    var toPath = !(args["movetopath"] is bool) || (bool)args["movetopath"];
                    points = new Vector3[given.Length + (toPath ? 1 : 0)];
                    if (toPath)
                        points[0] = from;
                    Array.Copy(given, 0, points, toPath ? 1 : 0, given.Length);
                    to = points.Length == 0 ? from : points[points.Length - 1];
                    if (points.Length > 0)
                        from = points[0];
                }
                else
                    to = Target(from, "position", p => isLocal ? p.localPosition : p.position);
                break;
            case Kind.Scale:
                from = t.localScale;
                to = Target(from, "scale", p => p.localScale);
                break;
            case Kind.Rotate:
                from = isLocal ? t.localEulerAngles : t.eulerAngles;
                var goal = Target(from, "rotation", p => isLocal ? p.localEulerAngles : p.eulerAngles);
                to = new Vector3(from.x + Mathf.DeltaAngle(from.x, goal.x), from.y + Mathf.DeltaAngle(from.y, goal.y), from.z + Mathf.DeltaAngle(from.z, goal.z));
                break;
            case Kind.RotateAdd:
                from = isLocal ? t.localEulerAngles : t.eulerAngles;
                to = from + Target(Vector3.zero, "amount", p => p.eulerAngles);
                break;
        }
    }

    private void Apply(float share, bool end)
    {
        Vector3 v;
        if (points != null && points.Length > 0)
            v = end ? to : PointOnPath(points, share);
        else
            v = end ? to : from + (to - from) * share;
        var t = transform;
        switch (kind)
        {
            case Kind.Move:
                if (isLocal)
                    t.localPosition = v;
                else
                    t.position = v;
                break;
            case Kind.Scale:
                t.localScale = v;
                break;
            default:
                if (isLocal)
                    t.localEulerAngles = v;
                else
                    t.eulerAngles = v;
                break;
        }
    }

    private void Update()
    {
        if (finished)
            return;
        if (!running)
        {
            delay -= Time.deltaTime;
            if (delay > 0f)
                return;
            running = true;
            Begin();
        }
        elapsed += Time.deltaTime;
        var done = time <= 0f || elapsed >= time;
        Apply(done ? 1f : iTweenEasing.Evaluate(ease, elapsed / time), done);
        if (!done)
            return;
        Dispose();
        Complete();
    }

    private void Dispose()
    {
        finished = true;
        Destroy(this);
    }

    private void Complete()
    {
        var callback = args["oncomplete"];
        if (callback == null)
            return;
        var parameter = args["oncompleteparams"];
        var action = callback as Action;
        if (action != null)
        {
            action();
            return;
        }
        var del = callback as Delegate;
        if (del != null)
        {
            del.DynamicInvoke(del.Method.GetParameters().Length == 0 ? new object[0] : new[] { parameter });
            return;
        }
        var name = callback as string;
        var receiver = args["oncompletetarget"] as GameObject ?? gameObject;
        if (string.IsNullOrEmpty(name) || receiver == null)
            return;
        foreach (var script in receiver.GetComponents<MonoBehaviour>())
            if (LifeCycle.Find(script.GetType(), name, parameter == null ? 0 : 1) != null)
                LifeCycle.CallByName(script, name, parameter);
    }
}
