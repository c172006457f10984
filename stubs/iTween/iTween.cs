// Stand-in for iTween, in the project's modified form: tween arguments are keyed by the
// iTween.TweenArgument enum (iTween.Hash(TweenArgument.Position, p, TweenArgument.Time, 1f, ...)).
// Working: each tween is an iTween component added to the target GameObject. It waits its delay,
// reads its start values, then each frame (Update, Time.deltaTime) moves, rotates, scales,
// colours, turns or tweens a value along its easing curve, sends its OnUpdate message (a value
// tween sends the current value), and at the end sends OnComplete to the OnCompleteTarget (the
// tweened object unless given) with the OnCompleteParams, then removes itself, or loops.
// Defaults as iTween's: 1 s, easeOutExpo, world space, no delay, no loop; Speed sets the time of a
// move from its distance. A new move, rotate, scale, colour or look tween stops the running one of
// the same kind on the object. The *From methods set the given value at once and tween back to
// the current one. Paths run through their nodes on a Catmull-Rom curve, as iTween's do.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each tween is its own component: Launch reads the arguments, Begin runs once the delay has run
/// out and reads the start values, and each Update eases from m_from to m_to through Apply.
/// Complete then snaps the value to its end, removes the tween or restarts it for a loop, and sends
/// OnComplete. A new tween of the same kind (all but value tweens) disposes any running one when it
/// begins.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum TweenArgument
    {
        Name, Time, Speed, Delay, EaseType, LoopType, IsLocal,
        Position, Rotation, Scale, Color, LookTarget, Path, MoveToPath, OrientToPath, From, To,
        OnUpdate, OnUpdateTarget, OnComplete, OnCompleteTarget, OnCompleteParams,
    }

    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic, punch,
    }

    public enum LoopType { none, loop, pingPong }

    enum Kind { Move, Rotate, Scale, Color, Look, Value }

    /// <summary>
    /// This lead is fixed here and the enum has no key to change it, whereas iTween takes a
    /// lookahead argument that has this value as its default.
    /// </summary>
    const float LookAhead = 0.05f;

    Hashtable m_args;
    Kind m_kind;
    string m_name;
    float m_time, m_delay, m_runningTime, m_percentage;
    EaseType m_easeType;
    LoopType m_loopType;
    bool m_isLocal, m_begun, m_running, m_reverse, m_stopped, m_by;

    // Start and end of the tweened quantity: a position, Euler angles, a scale, a colour (as
    // r,g,b,a) or a value (a float is kept in x).
    Vector4 m_from, m_to;
    bool m_floatValue;
    Vector3[] m_path;
    bool m_orientToPath;

    // ---- the calls ----
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash(TweenArgument.Position, position, TweenArgument.Time, time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }

    public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash(TweenArgument.Position, position, TweenArgument.Time, time)); }
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        args = (Hashtable)args.Clone();
        Transform t = target.transform;
        bool local = Bool(args, TweenArgument.IsLocal, false);
        Vector3 current = local ? t.localPosition : t.position;
        Vector3 from = args.Contains(TweenArgument.Position) ? (Vector3)args[TweenArgument.Position] : current;
        if (local) t.localPosition = from; else t.position = from;
        args[TweenArgument.Position] = current;
        Launch(target, args, Kind.Move);
    }

    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }

    public static void RotateFrom(GameObject target, Hashtable args)
    {
        args = (Hashtable)args.Clone();
        Transform t = target.transform;
        bool local = Bool(args, TweenArgument.IsLocal, false);
        Vector3 current = local ? t.localEulerAngles : t.eulerAngles;
        Vector3 from = args.Contains(TweenArgument.Rotation) ? (Vector3)args[TweenArgument.Rotation] : current;
        if (local) t.localEulerAngles = from; else t.eulerAngles = from;
        args[TweenArgument.Rotation] = current;
        Launch(target, args, Kind.Rotate);
    }

    // As iTween's RotateBy: the amount is in whole turns, so each axis turns amount * 360 degrees.
    public static void RotateBy(GameObject target, Vector3 amount, float time)
    {
        Hashtable args = Hash(TweenArgument.Time, time);
        Vector3 start = target.transform.eulerAngles;
        args[TweenArgument.Rotation] = start + amount * 360f;
        Launch(target, args, Kind.Rotate).m_by = true;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash(TweenArgument.Scale, scale, TweenArgument.Time, time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash(TweenArgument.Scale, scale, TweenArgument.Time, time)); }
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = (Hashtable)args.Clone();
        Transform t = target.transform;
        Vector3 current = t.localScale;
        if (args.Contains(TweenArgument.Scale)) t.localScale = (Vector3)args[TweenArgument.Scale];
        args[TweenArgument.Scale] = current;
        Launch(target, args, Kind.Scale);
    }

    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }

    public static void ColorFrom(GameObject target, Hashtable args)
    {
        args = (Hashtable)args.Clone();
        Color current = GetColor(target);
        if (args.Contains(TweenArgument.Color)) SetColor(target, (Color)args[TweenArgument.Color]);
        args[TweenArgument.Color] = current;
        Launch(target, args, Kind.Color);
    }

    public static void LookTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Look); }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

    // Stops every tween on the object, without their OnComplete.
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            if (tween.m_name == name) tween.Dispose();
    }

    // The point at a fraction (0..1) of the way along the curve through the path's nodes.
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        return Interpolate(ControlPoints(path), percent);
    }

    static iTween Launch(GameObject target, Hashtable args, Kind kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.m_args = args == null ? new Hashtable() : (Hashtable)args.Clone();
        tween.m_kind = kind;
        tween.m_name = tween.m_args[TweenArgument.Name] as string;
        tween.m_time = Float(tween.m_args, TweenArgument.Time, 1f);
        tween.m_delay = Float(tween.m_args, TweenArgument.Delay, 0f);
        tween.m_easeType = tween.m_args.Contains(TweenArgument.EaseType) ? (EaseType)tween.m_args[TweenArgument.EaseType] : EaseType.easeOutExpo;
        tween.m_loopType = tween.m_args.Contains(TweenArgument.LoopType) ? (LoopType)tween.m_args[TweenArgument.LoopType] : LoopType.none;
        tween.m_isLocal = Bool(tween.m_args, TweenArgument.IsLocal, false);
        return tween;
    }

    // ---- the frames ----
    void Update()
    {
        if (m_stopped) return;
        if (!m_begun)
        {
            if (m_delay > 0f) { m_delay -= Time.deltaTime; return; }
            Begin();
        }
        if (!m_running) return;
        if (m_reverse ? m_percentage > 0f : m_percentage < 1f)
        {
            Apply();
            if (m_kind != Kind.Value) CallBack(TweenArgument.OnUpdate, TweenArgument.OnUpdateTarget, null);
            m_runningTime += Time.deltaTime;
            float fraction = m_time > 0f ? m_runningTime / m_time : 1f;
            m_percentage = m_reverse ? 1f - fraction : fraction;
        }
        else Complete();
    }

    void Begin()
    {
        m_begun = true;
        m_running = true;
        if (m_kind != Kind.Value)
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.m_kind == m_kind && other.m_running) other.Dispose();
        Transform t = transform;
        switch (m_kind)
        {
            case Kind.Move:
                Vector3 start = m_isLocal ? t.localPosition : t.position;
                if (m_args.Contains(TweenArgument.Path))
                {
                    Vector3[] nodes = (Vector3[])m_args[TweenArgument.Path];
                    if (Bool(m_args, TweenArgument.MoveToPath, true))
                    {
                        var withStart = new Vector3[nodes.Length + 1];
                        withStart[0] = start;
                        Array.Copy(nodes, 0, withStart, 1, nodes.Length);
                        nodes = withStart;
                    }
                    m_path = ControlPoints(nodes);
                    m_orientToPath = Bool(m_args, TweenArgument.OrientToPath, false);
                    if (m_args.Contains(TweenArgument.Speed))
                    {
                        float length = 0f;
                        // Straight lines between the nodes are summed here, while iTween's
                        // PathLength measures along the curve itself, so a curved path gets a
                        // somewhat shorter time in this stub than in iTween.
                        for (int i = 1; i < nodes.Length; i++) length += Vector3.Distance(nodes[i - 1], nodes[i]);
                        m_time = length / Float(m_args, TweenArgument.Speed, 1f);
                    }
                }
                else
                {
                    Vector3 end = m_args.Contains(TweenArgument.Position) ? (Vector3)m_args[TweenArgument.Position] : start;
                    m_from = start;
                    m_to = end;
                    if (m_args.Contains(TweenArgument.Speed)) m_time = Vector3.Distance(start, end) / Float(m_args, TweenArgument.Speed, 1f);
                }
                break;
            case Kind.Rotate:
            case Kind.Look:
                Vector3 from = m_isLocal ? t.localEulerAngles : t.eulerAngles;
                Vector3 to;
                if (m_kind == Kind.Look)
                {
                    // Only a Vector3 is read as the look target; iTween also accepts a Transform
                    // there, which here fails the cast.
                    Vector3 direction = (Vector3)m_args[TweenArgument.LookTarget] - t.position;
                    to = direction == Vector3.zero ? t.eulerAngles : Quaternion.LookRotation(direction).eulerAngles;
                    m_isLocal = false;
                }
                else to = m_args.Contains(TweenArgument.Rotation) ? (Vector3)m_args[TweenArgument.Rotation] : from;
                m_from = from;
                // Each angle turns the short way round, except for RotateBy, which turns by the amount.
                m_to = m_by ? to : new Vector3(ShortestEnd(from.x, to.x), ShortestEnd(from.y, to.y), ShortestEnd(from.z, to.z));
                break;
            case Kind.Scale:
                m_from = t.localScale;
                m_to = m_args.Contains(TweenArgument.Scale) ? (Vector3)m_args[TweenArgument.Scale] : t.localScale;
                break;
            case Kind.Color:
                Color color = GetColor(gameObject);
                m_from = new Vector4(color.r, color.g, color.b, color.a);
                Color target = m_args.Contains(TweenArgument.Color) ? (Color)m_args[TweenArgument.Color] : color;
                m_to = new Vector4(target.r, target.g, target.b, target.a);
                break;
            case Kind.Value:
                object a = m_args[TweenArgument.From], b = m_args[TweenArgument.To];
                // Anything that is not a Vector3 is converted to a float, so a Vector2, Color or
                // Rect fails in Convert.ToSingle here, unlike iTween's ValueTo, which tweens those
                // types too.
                m_floatValue = !(a is Vector3);
                if (m_floatValue) { m_from = new Vector4(Convert.ToSingle(a), 0f, 0f, 0f); m_to = new Vector4(Convert.ToSingle(b), 0f, 0f, 0f); }
                else { m_from = (Vector3)a; m_to = (Vector3)b; }
                break;
        }
        m_runningTime = 0f;
        m_percentage = m_reverse ? 1f : 0f;
    }

    void Apply()
    {
        Transform t = transform;
        switch (m_kind)
        {
            case Kind.Move:
                if (m_path != null)
                {
                    float along = Mathf.Clamp01(Ease(m_easeType, 0f, 1f, m_percentage));
                    Vector3 point = Interpolate(m_path, along);
                    if (m_isLocal) t.localPosition = point; else t.position = point;
                    if (m_orientToPath)
                    {
                        Vector3 ahead = Interpolate(m_path, Mathf.Clamp01(along + LookAhead));
                        if (m_isLocal && t.parent != null) ahead = t.parent.TransformPoint(ahead);
                        if (ahead != t.position) t.LookAt(ahead);
                    }
                }
                else if (m_isLocal) t.localPosition = EasedVector();
                else t.position = EasedVector();
                break;
            case Kind.Rotate:
            case Kind.Look:
                if (m_isLocal) t.localRotation = Quaternion.Euler(EasedVector());
                else t.rotation = Quaternion.Euler(EasedVector());
                break;
            case Kind.Scale:
                t.localScale = EasedVector();
                break;
            case Kind.Color:
                Vector4 c = Eased();
                SetColor(gameObject, new Color(c.x, c.y, c.z, c.w));
                break;
            case Kind.Value:
                object value = m_floatValue ? (object)Eased().x : (object)EasedVector();
                CallBack(TweenArgument.OnUpdate, TweenArgument.OnUpdateTarget, value);
                break;
        }
    }

    void Complete()
    {
        m_running = false;
        m_percentage = m_percentage > 0.5f ? 1f : 0f;
        Apply();
        if (m_loopType == LoopType.none) Dispose();
        else
        {
            if (m_loopType == LoopType.pingPong) m_reverse = !m_reverse;
            else m_percentage = 0f;
            m_runningTime = 0f;
            m_running = true;
        }
        CallBack(TweenArgument.OnComplete, TweenArgument.OnCompleteTarget, m_args[TweenArgument.OnCompleteParams]);
    }

    void Dispose()
    {
        m_stopped = true;
        m_running = false;
        Destroy(this);
    }

    void CallBack(TweenArgument message, TweenArgument target, object value)
    {
        string method = m_args[message] as string;
        if (method == null) return;
        GameObject receiver = m_args[target] as GameObject ?? gameObject;
        if (receiver) receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    Vector4 Eased()
    {
        return new Vector4(Ease(m_easeType, m_from.x, m_to.x, m_percentage), Ease(m_easeType, m_from.y, m_to.y, m_percentage),
            Ease(m_easeType, m_from.z, m_to.z, m_percentage), Ease(m_easeType, m_from.w, m_to.w, m_percentage));
    }
    Vector3 EasedVector() { return Eased(); }

    static float ShortestEnd(float start, float end)
    {
        float delta = end - start;
        if (delta < -180f) return start + (360f - start + end);
        if (delta > 180f) return start - (360f - end + start);
        return end;
    }

    // ---- colours: a renderer's material colour, or else a light's ----
    static Color GetColor(GameObject target)
    {
        Renderer renderer = target.GetComponent<Renderer>();
        if (renderer != null && renderer.material != null) return renderer.material.color;
        Light light = target.GetComponent<Light>();
        return light != null ? light.color : Color.white;
    }

    /// <summary>
    /// Only this object's own renderer material or light takes the colour, unlike iTween's ColorTo
    /// and ColorFrom, which by default also colour each child object.
    /// </summary>
    static void SetColor(GameObject target, Color color)
    {
        Renderer renderer = target.GetComponent<Renderer>();
        if (renderer != null && renderer.material != null) { renderer.material.color = color; return; }
        Light light = target.GetComponent<Light>();
        if (light != null) light.color = color;
    }

    // ---- arguments ----
    static float Float(Hashtable args, TweenArgument key, float fallback) { return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback; }
    static bool Bool(Hashtable args, TweenArgument key, bool fallback) { return args.Contains(key) ? (bool)args[key] : fallback; }

    // ---- paths: a Catmull-Rom curve through the nodes, with one extra point beyond each end ----
    static Vector3[] ControlPoints(Vector3[] nodes)
    {
        var points = new Vector3[nodes.Length + 2];
        Array.Copy(nodes, 0, points, 1, nodes.Length);
        int last = points.Length - 1;
        points[0] = points[1] + (points[1] - points[2]);
        points[last] = points[last - 1] + (points[last - 1] - points[last - 2]);
        // A closed path (last node on the first) bends round smoothly at the join.
        if (points[1] == points[last - 1])
        {
            points[0] = points[last - 2];
            points[last] = points[2];
        }
        return points;
    }

    static Vector3 Interpolate(Vector3[] points, float t)
    {
        int sections = points.Length - 3;
        int current = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
        float u = t * sections - current;
        Vector3 a = points[current], b = points[current + 1], c = points[current + 2], d = points[current + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    // ---- easing: Robert Penner's curves, from start (value 0) to end (value 1) ----
    static float Ease(EaseType type, float start, float end, float value)
    {
        return start + (end - start) * Curve(type, value);
    }

    static float Curve(EaseType type, float v)
    {
        const float s = 1.70158f, p = 0.3f;
        float PI = Mathf.PI;
        switch (type)
        {
            case EaseType.easeInQuad: return v * v;
            case EaseType.easeOutQuad: return -v * (v - 2f);
            case EaseType.easeInOutQuad: v *= 2f; if (v < 1f) return 0.5f * v * v; v--; return -0.5f * (v * (v - 2f) - 1f);
            case EaseType.easeInCubic: return v * v * v;
            case EaseType.easeOutCubic: v--; return v * v * v + 1f;
            case EaseType.easeInOutCubic: v *= 2f; if (v < 1f) return 0.5f * v * v * v; v -= 2f; return 0.5f * (v * v * v + 2f);
            case EaseType.easeInQuart: return v * v * v * v;
            case EaseType.easeOutQuart: v--; return -(v * v * v * v - 1f);
            case EaseType.easeInOutQuart: v *= 2f; if (v < 1f) return 0.5f * v * v * v * v; v -= 2f; return -0.5f * (v * v * v * v - 2f);
            case EaseType.easeInQuint: return v * v * v * v * v;
            case EaseType.easeOutQuint: v--; return v * v * v * v * v + 1f;
            case EaseType.easeInOutQuint: v *= 2f; if (v < 1f) return 0.5f * v * v * v * v * v; v -= 2f; return 0.5f * (v * v * v * v * v + 2f);
            case EaseType.easeInSine: return 1f - Mathf.Cos(v * PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(v * PI / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(PI * v) - 1f);
            case EaseType.easeInExpo: return Mathf.Pow(2f, 10f * (v - 1f));
            case EaseType.easeOutExpo: return -Mathf.Pow(2f, -10f * v) + 1f;
            case EaseType.easeInOutExpo: v *= 2f; if (v < 1f) return 0.5f * Mathf.Pow(2f, 10f * (v - 1f)); v--; return 0.5f * (-Mathf.Pow(2f, -10f * v) + 2f);
            case EaseType.easeInCirc: return -(Mathf.Sqrt(1f - v * v) - 1f);
            case EaseType.easeOutCirc: v--; return Mathf.Sqrt(1f - v * v);
            case EaseType.easeInOutCirc: v *= 2f; if (v < 1f) return -0.5f * (Mathf.Sqrt(1f - v * v) - 1f); v -= 2f; return 0.5f * (Mathf.Sqrt(1f - v * v) + 1f);
            case EaseType.spring:
                v = Mathf.Clamp01(v);
                return (Mathf.Sin(v * PI * (0.2f + 2.5f * v * v * v)) * Mathf.Pow(1f - v, 2.2f) + v) * (1f + 1.2f * (1f - v));
            case EaseType.easeInBounce: return 1f - Curve(EaseType.easeOutBounce, 1f - v);
            case EaseType.easeOutBounce:
                if (v < 1f / 2.75f) return 7.5625f * v * v;
                if (v < 2f / 2.75f) { v -= 1.5f / 2.75f; return 7.5625f * v * v + 0.75f; }
                if (v < 2.5f / 2.75f) { v -= 2.25f / 2.75f; return 7.5625f * v * v + 0.9375f; }
                v -= 2.625f / 2.75f; return 7.5625f * v * v + 0.984375f;
            case EaseType.easeInOutBounce:
                if (v < 0.5f) return Curve(EaseType.easeInBounce, v * 2f) * 0.5f;
                return Curve(EaseType.easeOutBounce, v * 2f - 1f) * 0.5f + 0.5f;
            case EaseType.easeInBack: return v * v * ((s + 1f) * v - s);
            case EaseType.easeOutBack: v--; return v * v * ((s + 1f) * v + s) + 1f;
            case EaseType.easeInOutBack:
            {
                float s2 = s * 1.525f;
                v *= 2f;
                if (v < 1f) return 0.5f * (v * v * ((s2 + 1f) * v - s2));
                v -= 2f; return 0.5f * (v * v * ((s2 + 1f) * v + s2) + 2f);
            }
            case EaseType.easeInElastic:
                if (v == 0f || v == 1f) return v;
                v--; return -(Mathf.Pow(2f, 10f * v) * Mathf.Sin((v - p / 4f) * (2f * PI) / p));
            case EaseType.easeOutElastic:
                if (v == 0f || v == 1f) return v;
                return Mathf.Pow(2f, -10f * v) * Mathf.Sin((v - p / 4f) * (2f * PI) / p) + 1f;
            case EaseType.easeInOutElastic:
                if (v == 0f || v == 1f) return v;
                v = v * 2f - 1f;
                if (v < 0f) return -0.5f * (Mathf.Pow(2f, 10f * v) * Mathf.Sin((v - p / 4f) * (2f * PI) / p));
                return Mathf.Pow(2f, -10f * v) * Mathf.Sin((v - p / 4f) * (2f * PI) / p) * 0.5f + 1f;
            case EaseType.punch:
                // A knock that swings out to the end and dies back to the start.
                if (v == 0f || v == 1f) return 0f;
                return Mathf.Pow(2f, -10f * v) * Mathf.Sin(v * (2f * PI) / p);
            default:
                return v;
        }
    }
}
