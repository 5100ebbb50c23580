// Stand-in for the GoKit tween library: the configuration a tween is made from (properties to tween, easing, iterations, callbacks).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType { Linear, SineIn, SineOut, SineInOut, QuadIn, QuadOut, QuadInOut, BackInOut }

public enum GoLoopType { RestartFromBeginning, PingPong }

public enum GoTweenState { Running, Paused, Complete, Destroyed }

public class GoTweenConfig
{
	internal readonly List<GoProperty> properties = new List<GoProperty>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<AbstractGoTween> onUpdateAction, onCompleteAction;
	public int iterations = 1;
	public GoLoopType loopType = GoLoopType.RestartFromBeginning;

	GoTweenConfig Add(string member, object endValue, bool isRelative, bool onTransform)
	{
		properties.Add(new GoProperty(member, endValue, isRelative, onTransform));
		return this;
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { return Add("localPosition", endValue, isRelative, true); }
	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return Add("position", endValue, isRelative, true); }
	public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false) { return Add("localRotation", Quaternion.Euler(endValue), isRelative, true); }
	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false) { return Add("localRotation", endValue, isRelative, true); }
	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false) { return Add("rotation", endValue, isRelative, true); }
	/// <summary>
	/// Unlike GoKit, which tweens the Euler angles themselves, this stub turns them into a rotation
	/// and slerps localRotation along the shortest path, so a full turn is lost:
	/// localEulerAngles(new Vector3(0, 360, 0), true) makes Quaternion.Euler give about the
	/// identity, and the end equals the start, leaving the object still.
	/// </summary>
	public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false) { return Add("localRotation", Quaternion.Euler(endValue), isRelative, true); }
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return Add("localScale", endValue, isRelative, true); }
	// A float or Color property or field of that name on the target itself.
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative, false); }
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative, false); }

	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setIterations(int iterations) { this.iterations = iterations; return this; }
	public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate) { onUpdateAction = onUpdate; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { onCompleteAction = onComplete; return this; }
	// Only the properties go; easing, iterations and callbacks stay for the next tween made from this config.
	public void clearProperties() { properties.Clear(); }
}

public class GoTweenCollectionConfig
{
	public int iterations = 1;
	public GoLoopType loopType = GoLoopType.RestartFromBeginning;

	public GoTweenCollectionConfig setIterations(int iterations) { this.iterations = iterations; return this; }
}

// One tweened member: found by name on the target (or on its transform), its start read when the tween first runs.
internal sealed class GoProperty
{
	const System.Reflection.BindingFlags Members = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
	readonly string member;
	readonly object given;
	readonly bool relative, onTransform;
	object start, end;
	Func<object> read;
	Action<object> write;

	internal GoProperty(string member, object given, bool relative, bool onTransform)
	{
		this.member = member; this.given = given; this.relative = relative; this.onTransform = onTransform;
	}

	// Reads the current value: a to-tween goes from it to the given value, a from-tween from the given value back to it.
	internal void Bind(object target, bool from)
	{
		object owner = onTransform ? (target as Transform ?? (target as Component)?.transform ?? (target as GameObject)?.transform) : target;
		System.Reflection.PropertyInfo p = owner?.GetType().GetProperty(member, Members);
		System.Reflection.FieldInfo f = p == null ? owner?.GetType().GetField(member, Members) : null;
		if (p != null && p.CanRead && p.CanWrite) { read = () => p.GetValue(owner); write = v => p.SetValue(owner, v); }
		else if (f != null) { read = () => f.GetValue(owner); write = v => f.SetValue(owner, v); }
		else { Debug.LogWarning("GoKit: no property '" + member + "' to tween on " + owner); return; }
		object current = read();
		object other = relative ? Sum(current, given) : given;
		start = from ? other : current;
		end = from ? current : other;
		if (from) write(start);
	}

	internal void Apply(float t)
	{
		if (write != null) write(t >= 1f ? end : t <= 0f ? start : Mix(start, end, t));
	}

	static object Sum(object a, object b)
	{
		if (a is float fa) return fa + (float)b;
		if (a is Vector3 va) return va + (Vector3)b;
		if (a is Quaternion qa) return qa * (Quaternion)b;
		Color ca = (Color)a, cb = (Color)b;
		return new Color(ca.r + cb.r, ca.g + cb.g, ca.b + cb.b, ca.a + cb.a);
	}

	static object Mix(object a, object b, float t)
	{
		if (a is float fa) return fa + ((float)b - fa) * t;
		if (a is Vector3 va) return va + ((Vector3)b - va) * t;
		if (a is Quaternion qa) return Quaternion.Slerp(qa, (Quaternion)b, t);
		Color ca = (Color)a, cb = (Color)b;
		return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
	}
}
