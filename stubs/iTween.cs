// Stand-in for the iTween plug-in: value, move, scale, rotate and shake tweens over "time" seconds of
// game time with iTween's ease curves, run with the engine's frames while their object is active; a
// tween ends with its object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, easeInBack, easeInExpo, easeInOutBack, easeInOutSine, easeOutCubic, easeOutExpo }

    internal static List<iTween> tweens = new List<iTween>();
    static System.Random shake = new System.Random(0);
    GameObject target;
    float time, elapsed;
    EaseType ease;
    Action<float> apply;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    static float F(Hashtable args, string key, float value)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : value;
    }

    /// <summary>
    /// Reads only time and easetype, and easetype only as an EaseType value; iTween also takes
    /// easetype as a name and acts on keys such as delay, looptype and oncomplete, which are
    /// ignored here.
    /// </summary>
    static void Add(GameObject target, Hashtable args, Action<float> apply)
    {
        tweens.Add(new iTween
        {
            target = target,
            time = F(args, "time", 1),
            ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo,
            apply = apply
        });
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        float from = F(args, "from", 0), to = F(args, "to", 0);
        string method = (string)args["onupdate"];
        Add(target, args, k =>
        {
            foreach (var mb in target.components.OfType<MonoBehaviour>().ToList())
                if (Engine.Method(mb.GetType(), method) != null) Engine.Send(mb, method, from + (to - from) * k);
        });
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var t = target.transform;
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3 from = local ? t.localPosition : t.position;
        Vector3 to = args.ContainsKey("position") ? (Vector3)args["position"] : from;
        to = new Vector3(F(args, "x", to.x), F(args, "y", to.y), F(args, "z", to.z));
        Add(target, args, k =>
        {
            if (local) t.localPosition = Vector3.Lerp(from, to, k);
            else t.position = Vector3.Lerp(from, to, k);
        });
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        var t = target.transform;
        var amount = new Vector3(F(args, "x", 0), F(args, "y", 0), F(args, "z", 0));
        var done = Vector3.zero;
        Add(target, args, k =>
        {
            t.Translate(amount * k - done);
            done = amount * k;
        });
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var t = target.transform;
        // Reads only the scale key, which must be present; iTween also accepts separate x, y and z
        // values.
        Vector3 from = t.localScale, to = (Vector3)args["scale"];
        Add(target, args, k => t.localScale = Vector3.Lerp(from, to, k));
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        var t = target.transform;
        float degrees = 360 * F(args, "z", 0), done = 0;
        Add(target, args, k =>
        {
            t.Rotate(new Vector3(0, 0, degrees * k - done));
            done = degrees * k;
        });
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        var t = target.transform;
        var from = t.localPosition;
        Add(target, Hash("time", time, "easetype", EaseType.linear), k =>
        {
            float left = 1 - k;
            t.localPosition = from + new Vector3(Jitter(amount.x) * left, Jitter(amount.y) * left, Jitter(amount.z) * left);
        });
    }

    static float Jitter(float amount)
    {
        return (float)(shake.NextDouble() * 2 - 1) * amount;
    }

    public static void Stop(GameObject target)
    {
        tweens.RemoveAll(t => t.target == (object)target);
    }

    internal static void Step()
    {
        foreach (var t in tweens.ToList())
        {
            if (t.target == null) { tweens.Remove(t); continue; }
            if (!t.target.activeInHierarchy || !tweens.Contains(t)) continue;
            t.elapsed += Time.deltaTime;
            float k = t.time <= 0 ? 1 : Math.Min(1, t.elapsed / t.time);
            try { t.apply(Eased(t.ease, k)); }
            catch (Exception e) { Engine.Log_Error(e); k = 1; }
            if (k >= 1) tweens.Remove(t);
        }
    }

    static float Eased(EaseType e, float t)
    {
        const float s = 1.70158f, s2 = s * 1.525f;
        switch (e)
        {
            case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
            case EaseType.easeInExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
            case EaseType.easeInOutBack:
                t *= 2;
                if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
                t -= 2;
                return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
            case EaseType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
            case EaseType.easeOutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
            case EaseType.easeOutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            default: return t;
        }
    }
}
