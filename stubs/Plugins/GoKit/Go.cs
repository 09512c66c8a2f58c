// Stand-in for the GoKit tween plug-in: Go.to moves a target's properties linearly to their end
// values over a duration on the engine's frame clock, then calls the config's onComplete.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Go
{
    private static GoRunner runner;

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        if (runner == null)
        {
            var go = new GameObject("[Go]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<GoRunner>();
        }
        runner.Tweens.Add(tween);
        return tween;
    }
}

public class GoRunner : MonoBehaviour
{
    public readonly List<GoTween> Tweens = new List<GoTween>();

    public void Update()
    {
        foreach (var tween in Tweens.ToArray())
        {
            if (tween.Step(Time.deltaTime))
            {
                Tweens.Remove(tween);
            }
        }
    }
}

public abstract class AbstractGoTween
{
    public object target { get; protected set; }

    public float duration { get; protected set; }

    public float totalElapsedTime { get; protected set; }
}

public class GoTween : AbstractGoTween
{
    private readonly GoTweenConfig config;
    private readonly List<Func<float, bool>> setters = new List<Func<float, bool>>();

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
        foreach (var property in config.Properties)
        {
            // The start value is read here, when Go.to is called. GoKit reads it when the tween
            // first updates, so a change made to the target in between is not picked up in this
            // stub.
            setters.Add(property.Bind(target));
        }
    }

    /// <summary>
    /// Advances the tween; true once it has ended. A target that was destroyed ends it without
    /// calling onComplete.
    /// </summary>
    public bool Step(float deltaTime)
    {
        var unityTarget = target as UnityEngine.Object;
        if (target is UnityEngine.Object && unityTarget == null)
        {
            return true;
        }
        totalElapsedTime += deltaTime;
        var t = duration <= 0 ? 1f : Mathf.Clamp01(totalElapsedTime / duration);
        foreach (var setter in setters)
        {
            setter(t);
        }
        if (config.UpdateHandler != null)
        {
            config.UpdateHandler(this);
        }
        if (t < 1f)
        {
            return false;
        }
        if (config.CompleteHandler != null)
        {
            config.CompleteHandler(this);
        }
        return true;
    }
}

public class GoTweenConfig
{
    internal readonly List<TweenProperty> Properties = new List<TweenProperty>();
    internal Action<AbstractGoTween> CompleteHandler;
    internal Action<AbstractGoTween> UpdateHandler;

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        return Add("position", endValue, isRelative);
    }

    public GoTweenConfig localPosition(Vector3 endValue)
    {
        return Add("localPosition", endValue, false);
    }

    public GoTweenConfig scale(Vector3 endValue)
    {
        return Add("localScale", endValue, false);
    }

    public GoTweenConfig scale(float endValue)
    {
        return Add("localScale", new Vector3(endValue, endValue, endValue), false);
    }

    public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue)
    {
        return Add(propertyName, endValue, false);
    }

    public GoTweenConfig floatProp(string propertyName, float endValue)
    {
        return Add(propertyName, endValue, false);
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue)
    {
        return Add(propertyName, endValue, false);
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        CompleteHandler = onComplete;
        return this;
    }

    public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate)
    {
        UpdateHandler = onUpdate;
        return this;
    }

    private GoTweenConfig Add(string name, object endValue, bool isRelative)
    {
        Properties.Add(new TweenProperty(name, endValue, isRelative));
        return this;
    }
}

internal class TweenProperty
{
    private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private readonly string name;
    private readonly object endValue;
    private readonly bool isRelative;

    public TweenProperty(string name, object endValue, bool isRelative)
    {
        this.name = name;
        this.endValue = endValue;
        this.isRelative = isRelative;
    }

    /// <summary>
    /// Reads the start value now and returns the setter that places the value at fraction t.
    /// </summary>
    public Func<float, bool> Bind(object target)
    {
        Func<object> get;
        Action<object> set;
        var property = target.GetType().GetProperty(name, Flags);
        if (property != null)
        {
            get = () => property.GetValue(target);
            set = v => property.SetValue(target, v);
        }
        else
        {
            var field = target.GetType().GetField(name, Flags);
            if (field == null)
            {
                throw new ArgumentException("GoKit: " + target.GetType().Name + " has no property " + name);
            }
            get = () => field.GetValue(target);
            set = v => field.SetValue(target, v);
        }
        var start = get();
        var end = isRelative ? (object)((Vector3)start + (Vector3)endValue) : endValue;
        return t =>
        {
            set(Lerp(start, end, t));
            return true;
        };
    }

    private static object Lerp(object a, object b, float t)
    {
        if (a is Vector3) return Vector3.Lerp((Vector3)a, (Vector3)b, t);
        if (a is Vector2) return Vector2.Lerp((Vector2)a, (Vector2)b, t);
        if (a is Color) return Color.Lerp((Color)a, (Color)b, t);
        return Mathf.Lerp((float)a, (float)b, t);
    }
}
