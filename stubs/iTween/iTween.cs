// Stand-in for iTween (the tweening library): one component per tween that runs over frames and calls back by name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
        easeInElastic, easeOutElastic, easeInOutElastic,
        punch
    }

    public enum LoopType { none, loop, pingPong }

    private const EaseType DefaultEaseType = EaseType.easeOutExpo;
    private const float DefaultTime = 1f;

    private static readonly List<iTween> live = new List<iTween>();

    private Hashtable tweenArguments;
    private string type;
    private string method;
    private string tweenName;
    private EaseType easeType;
    private LoopType loopType;
    private float time;
    private float delay;
    private bool ignoreTimeScale;
    private bool isLocal;

    private float delayLeft;
    private float runningTime;
    private float percentage;
    private bool reverse;
    private bool isRunning;
    private bool looped;
    private bool disposed;

    private float[] fromValues;
    private float[] toValues;
    private Vector3 appliedOffset;
    private Quaternion shakeBase;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
            return;
        }
        object from = args["from"];
        if (from is float) args["method"] = "float";
        else if (from is Vector2) args["method"] = "vector2";
        else if (from is Color) args["method"] = "color";
        else
        {
            // This stub refuses Vector3 and Rect values, unlike iTween, whose ValueTo also
            // interpolates those.
            Debug.LogError("iTween Error: ValueTo() only works with interpolating floats, Vector2s and Colors!");
            return;
        }
        args["type"] = "value";
        if (!args.Contains("easetype")) args["easetype"] = EaseType.linear;
        Launch(target, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "scale";
        args["method"] = "to";
        Launch(target, args);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        Vector3 original = target.transform.localScale;
        target.transform.localScale = ReadVector(args, "scale", original);
        args["scale"] = original;
        args.Remove("x");
        args.Remove("y");
        args.Remove("z");
        args["type"] = "scale";
        args["method"] = "to";
        Launch(target, args);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "move";
        args["method"] = "to";
        Launch(target, args);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "move";
        args["method"] = "by";
        Launch(target, args);
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "rotate";
        args["method"] = "by";
        Launch(target, args);
    }

    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        args["type"] = "shake";
        args["method"] = "rotation";
        Launch(target, args);
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in TweensOn(target))
        {
            tween.Dispose();
        }
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (var tween in TweensOn(target))
        {
            if (tween.tweenName == name) tween.Dispose();
        }
    }

    private static List<iTween> TweensOn(GameObject target)
    {
        var found = new List<iTween>();
        if (target == null) return found;
        live.RemoveAll(t => t == null);
        foreach (var tween in live)
        {
            if (!tween.disposed && tween.gameObject == target) found.Add(tween);
        }
        return found;
    }

    private static void Launch(GameObject target, Hashtable args)
    {
        if (target == null) return;
        var tween = target.AddComponent<iTween>();
        tween.Setup(args);
        tween.Register();
    }

    private static Hashtable CleanArgs(Hashtable args)
    {
        var clean = new Hashtable(args.Count);
        foreach (DictionaryEntry entry in args)
        {
            object value = entry.Value;
            if (value is int || value is double || value is long || value is short || value is decimal)
            {
                value = Convert.ToSingle(value);
            }
            clean[entry.Key.ToString().ToLowerInvariant()] = value;
        }
        return clean;
    }

    private static Vector3 ReadVector(Hashtable args, string key, Vector3 current)
    {
        // This stub uses only a Vector3 under the key. iTween's ScaleTo and MoveTo also accept a
        // Transform there and take its scale or position.
        if (args.Contains(key) && args[key] is Vector3 whole) return whole;
        if (args.Contains("x")) current.x = (float)args["x"];
        if (args.Contains("y")) current.y = (float)args["y"];
        if (args.Contains("z")) current.z = (float)args["z"];
        return current;
    }

    private static Vector3 ReadAmount(Hashtable args)
    {
        return ReadVector(args, "amount", Vector3.zero);
    }

    private void Awake()
    {
        Register();
    }

    private void OnDestroy()
    {
        live.Remove(this);
    }

    private void Register()
    {
        if (!live.Contains(this)) live.Add(this);
    }

    private void Setup(Hashtable args)
    {
        tweenArguments = args;
        type = (string)args["type"];
        method = (string)args["method"];
        tweenName = args["name"] as string;
        time = args.Contains("time") ? (float)args["time"] : DefaultTime;
        delay = args.Contains("delay") ? (float)args["delay"] : 0f;
        ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
        isLocal = args.Contains("islocal") && (bool)args["islocal"];
        easeType = ReadEnum(args, "easetype", DefaultEaseType);
        loopType = ReadEnum(args, "looptype", LoopType.none);
        delayLeft = delay;
    }

    private static T ReadEnum<T>(Hashtable args, string key, T fallback) where T : struct
    {
        if (!args.Contains(key)) return fallback;
        object value = args[key];
        if (value is T typed) return typed;
        if (value is string text && Enum.TryParse(text, true, out T parsed)) return parsed;
        return fallback;
    }

    private void Update()
    {
        if (disposed || tweenArguments == null) return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

        if (!isRunning)
        {
            delayLeft -= dt;
            if (delayLeft > 0f) return;
            dt = -delayLeft;
            TweenStart();
            if (disposed) return;
        }

        runningTime += dt;
        if (time <= 0f || runningTime >= time)
        {
            TweenComplete();
            return;
        }
        percentage = reverse ? 1f - runningTime / time : runningTime / time;
        Apply();
        CallBack("onupdate");
    }

    private void TweenStart()
    {
        CallBack("onstart");
        if (disposed) return;
        if (!looped)
        {
            ConflictCheck();
            if (disposed) return;
            GenerateTargets();
        }
        isRunning = true;
    }

    private void TweenComplete()
    {
        isRunning = false;
        percentage = reverse ? 0f : 1f;
        Apply();
        if (type == "value") CallBack("onupdate");
        if (disposed) return;

        if (loopType == LoopType.none)
        {
            var owner = gameObject;
            Dispose();
            CallBack("oncomplete", owner);
            return;
        }

        float overflow = time > 0f ? Math.Max(0f, runningTime - time) : 0f;
        if (loopType == LoopType.loop)
        {
            percentage = 0f;
            Apply();
        }
        else
        {
            reverse = !reverse;
        }
        looped = true;
        runningTime = 0f;
        delayLeft = delay - overflow;
        CallBack("oncomplete");
    }

    private void Dispose()
    {
        if (disposed) return;
        disposed = true;
        isRunning = false;
        live.Remove(this);
        Destroy(this);
    }

    private void ConflictCheck()
    {
        if (type == "value") return;
        foreach (var other in TweensOn(gameObject))
        {
            if (other.type == "value") return;
            if (other == this || !other.isRunning || other.type != type) continue;
            if (other.method != method) return;
            if (SameArguments(other.tweenArguments, tweenArguments))
            {
                Dispose();
            }
            else
            {
                other.Dispose();
            }
            return;
        }
    }

    private static bool SameArguments(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count) return false;
        foreach (DictionaryEntry entry in b)
        {
            if (!a.Contains(entry.Key)) return false;
            if (!Equals(a[entry.Key], entry.Value)) return false;
        }
        return true;
    }

    private void GenerateTargets()
    {
        switch (type)
        {
            case "value":
                fromValues = Components(tweenArguments["from"]);
                toValues = Components(tweenArguments["to"]);
                break;
            case "scale":
            {
                Vector3 start = transform.localScale;
                fromValues = Components(start);
                toValues = Components(ReadVector(tweenArguments, "scale", start));
                break;
            }
            case "move" when method == "to":
            {
                Vector3 start = isLocal ? transform.localPosition : transform.position;
                fromValues = Components(start);
                toValues = Components(ReadVector(tweenArguments, "position", start));
                break;
            }
            case "move":
                fromValues = Components(Vector3.zero);
                toValues = Components(ReadAmount(tweenArguments));
                appliedOffset = Vector3.zero;
                break;
            case "rotate":
                fromValues = Components(Vector3.zero);
                toValues = Components(ReadAmount(tweenArguments) * 360f);
                appliedOffset = Vector3.zero;
                break;
            case "shake":
                fromValues = Components(ReadAmount(tweenArguments));
                toValues = Components(Vector3.zero);
                shakeBase = transform.localRotation;
                break;
        }
    }

    private static float[] Components(object value)
    {
        switch (value)
        {
            case float f: return new[] { f };
            case Vector2 v2: return new[] { v2.x, v2.y };
            case Vector3 v3: return new[] { v3.x, v3.y, v3.z };
            case Color c: return new[] { c.r, c.g, c.b, c.a };
            default: return new float[0];
        }
    }

    private float[] Eased()
    {
        float k = Ease(easeType, percentage);
        var result = new float[fromValues.Length];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = fromValues[i] + (toValues[i] - fromValues[i]) * k;
        }
        return result;
    }

    private void Apply()
    {
        if (fromValues == null) return;
        switch (type)
        {
            case "value":
            {
                var v = Eased();
                object value;
                switch (method)
                {
                    case "float": value = v[0]; break;
                    case "vector2": value = new Vector2(v[0], v[1]); break;
                    default: value = new Color(v[0], v[1], v[2], v[3]); break;
                }
                tweenArguments["onupdateparams"] = value;
                break;
            }
            case "scale":
            {
                var v = Eased();
                transform.localScale = new Vector3(v[0], v[1], v[2]);
                break;
            }
            case "move" when method == "to":
            {
                var v = Eased();
                var position = new Vector3(v[0], v[1], v[2]);
                if (isLocal) transform.localPosition = position;
                else transform.position = position;
                break;
            }
            case "move":
            {
                var v = Eased();
                var offset = new Vector3(v[0], v[1], v[2]);
                transform.Translate(offset - appliedOffset, Space.Self);
                appliedOffset = offset;
                break;
            }
            case "rotate":
            {
                var v = Eased();
                var offset = new Vector3(v[0], v[1], v[2]);
                transform.Rotate(offset - appliedOffset, Space.Self);
                appliedOffset = offset;
                break;
            }
            case "shake":
            {
                float fade = 1f - percentage;
                var kick = new Vector3(
                    UnityEngine.Random.Range(-fromValues[0] * fade, fromValues[0] * fade),
                    UnityEngine.Random.Range(-fromValues[1] * fade, fromValues[1] * fade),
                    UnityEngine.Random.Range(-fromValues[2] * fade, fromValues[2] * fade));
                transform.localRotation = shakeBase * Quaternion.Euler(kick);
                break;
            }
        }
    }

    private void CallBack(string callbackType, GameObject owner = null)
    {
        if (!tweenArguments.Contains(callbackType)) return;
        if (!(tweenArguments[callbackType] is string methodName))
        {
            Debug.LogError("iTween Error: Callback method references must be passed as a String!");
            Dispose();
            return;
        }
        GameObject receiver = tweenArguments[callbackType + "target"] as GameObject;
        if (!tweenArguments.Contains(callbackType + "target")) receiver = owner != null ? owner : gameObject;
        if (receiver == null) return;
        receiver.SendMessage(methodName, tweenArguments[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
    }

    private static float Ease(EaseType ease, float t)
    {
        const float halfPi = MathF.PI / 2f;
        const float back = 1.70158f;
        switch (ease)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * MathF.Pow(1f - t, 3f);
            case EaseType.easeInOutQuart: return t < 0.5f ? 8f * MathF.Pow(t, 4f) : 1f - 8f * MathF.Pow(1f - t, 4f);
            case EaseType.easeInSine: return 1f - MathF.Cos(t * halfPi);
            case EaseType.easeOutSine: return MathF.Sin(t * halfPi);
            case EaseType.easeInOutSine: return (1f - MathF.Cos(t * MathF.PI)) / 2f;
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
            case EaseType.easeInCirc: return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t));
            case EaseType.easeOutCirc: return MathF.Sqrt(MathF.Max(0f, 1f - (t - 1f) * (t - 1f)));
            case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
            case EaseType.easeOutBack: return 1f + (t - 1f) * (t - 1f) * ((back + 1f) * (t - 1f) + back);
            case EaseType.easeInOutBack:
            {
                const float s = back * 1.525f;
                return t < 0.5f
                    ? 2f * t * 2f * t * ((s + 1f) * 2f * t - s) / 2f
                    : ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
            }
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return MathF.Pow(2f, -10f * t) * MathF.Sin((t - 0.075f) * 2f * MathF.PI / 0.3f) + 1f;
            // In this stub every ease type without its own case, among them easeOutQuad, the cubic
            // in and out, bounce, spring and punch, falls back to linear, unlike iTween, which
            // gives each its own curve.
            default: return t;
        }
    }
}
