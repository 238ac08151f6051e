// Small working replacement for GoKit (tweens): Go.to moves a Transform's localPosition or localScale, or a named
// Color property of any object, over time with an ease type, delay and onComplete. A hidden object's Update
// drives the tweens on Time.deltaTime.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// This stub has only three ease types, while GoKit's GoEaseType offers many more, such as in, out
/// and in-out forms of sine, quad, cubic, back, elastic and bounce.
/// </summary>
public enum GoEaseType { Linear, SineOut, BackOut }

public enum GoTweenState { Running, Complete, Destroyed }

/// <summary>
/// This stub's config tweens only localPosition, localScale and named Color properties, while
/// GoKit's config also covers rotation, euler angles and properties of other types.
/// </summary>
public class GoTweenConfig
{
	// kind 0: localPosition, 1: localScale, 2: the Color property name
	internal class Prop { public int kind; public string name; public Vector3 v; public Color c; public bool isRelative; }

	internal List<Prop> props = new List<Prop>();
	internal float delay;
	internal GoEaseType easeType = GoEaseType.Linear;
	public Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		props.Add(new Prop { kind = 0, v = endValue, isRelative = isRelative });
		return this;
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		props.Add(new Prop { kind = 1, v = endValue, isRelative = isRelative });
		return this;
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		props.Add(new Prop { kind = 2, name = propertyName, c = endValue, isRelative = isRelative });
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}

public class AbstractGoTween
{
	public GoTweenState state = GoTweenState.Running;

	public void destroy()
	{
		state = GoTweenState.Destroyed;
	}
}

public class GoTween : AbstractGoTween
{
	private object target;
	private float duration;
	private GoTweenConfig config;
	private Action<AbstractGoTween> onCompleteHandler;
	private float elapsed;
	private Vector3[] fromV;
	private Color[] fromC;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		onCompleteHandler = config.onCompleteHandler;
	}

	/// <summary>
	/// Advances the tween; false once it is finished, destroyed or its target is gone.
	/// </summary>
	internal bool update(float deltaTime)
	{
		if (state != GoTweenState.Running) return false;
		if (target is UnityEngine.Object && (UnityEngine.Object)target == null)
		{
			destroy();
			return false;
		}
		elapsed += deltaTime;
		if (elapsed < config.delay) return true;
		Transform trans = target as Transform;
		// Start values are read when the delay is over.
		if (fromV == null)
		{
			fromV = new Vector3[config.props.Count];
			fromC = new Color[config.props.Count];
			for (int i = 0; i < fromV.Length; i++)
			{
				GoTweenConfig.Prop p = config.props[i];
				if (p.kind == 2) fromC[i] = (Color)Property(p).GetValue(target, null);
				else fromV[i] = p.kind == 0 ? trans.localPosition : trans.localScale;
			}
		}
		float t = duration <= 0 ? 1 : Mathf.Min((elapsed - config.delay) / duration, 1);
		float e = Ease(config.easeType, t);
		for (int i = 0; i < fromV.Length; i++)
		{
			GoTweenConfig.Prop p = config.props[i];
			if (p.kind == 2)
			{
				Color to = p.isRelative ? fromC[i] + p.c : p.c;
				Property(p).SetValue(target, fromC[i] + (to - fromC[i]) * e, null);
			}
			else
			{
				Vector3 to = p.isRelative ? fromV[i] + p.v : p.v;
				Vector3 now = fromV[i] + (to - fromV[i]) * e;
				if (p.kind == 0) trans.localPosition = now;
				else trans.localScale = now;
			}
		}
		if (t < 1) return true;
		state = GoTweenState.Complete;
		if (onCompleteHandler != null) onCompleteHandler(this);
		return false;
	}

	private PropertyInfo Property(GoTweenConfig.Prop p)
	{
		return target.GetType().GetProperty(p.name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
	}

	private static float Ease(GoEaseType easeType, float t)
	{
		switch (easeType)
		{
			case GoEaseType.SineOut:
				return (float)Math.Sin(t * Math.PI / 2);
			case GoEaseType.BackOut:
				t -= 1;
				return t * t * (2.70158f * t + 1.70158f) + 1;
			default:
				return t;
		}
	}
}

/// <summary>
/// Go.to starts a tween. The first call makes the hidden "GoKit" object whose Update runs them all.
/// </summary>
public class Go : MonoBehaviour
{
	private static Go instance;
	private static List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (instance == null)
		{
			tweens.Clear();
			GameObject go = new GameObject("GoKit");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<Go>();
		}
		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	private void Update()
	{
		foreach (GoTween tween in tweens.ToArray())
		{
			if (!tween.update(Time.deltaTime)) tweens.Remove(tween);
		}
	}
}

public static class GoKitTransformExtensions
{
	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}
}
