// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with coroutines (by IEnumerator or by method name), and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return Coroutines.StartByName(this, methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return Coroutines.StartByName(this, methodName, value, true); }
		public void StopCoroutine(string methodName) { Coroutines.StopWhere(c => c.owner == this && c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.StopWhere(c => c.owner == this && ReferenceEquals(c.root, routine)); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { Coroutines.StopWhere(c => c.owner == this); }
	}

	/// <summary>
	/// Coroutine, WaitForSeconds and WaitForEndOfFrame derive from no YieldInstruction base in this
	/// stub, unlike Unity, where all three derive from YieldInstruction.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int resumeFrame;
		internal double resumeTime;
		internal bool done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	// Runs the coroutines of every behaviour; EngineLoop advances them once a frame.
	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null."); return null; }
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, methodName = methodName, root = routine };
			c.stack.Push(routine);
			running.Add(c);
			Step(c); // the first step runs at once
			return c;
		}

		internal static Coroutine StartByName(MonoBehaviour owner, string methodName, object value, bool hasValue)
		{
			MethodInfo method = null;
			for (Type t = owner.GetType(); method == null && t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && m.GetParameters().Length <= 1 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)
						&& (method == null || m.GetParameters().Length == (hasValue ? 1 : 0)))
						method = m;
			if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = null;
			if (method.GetParameters().Length == 1)
			{
				Type p = method.GetParameters()[0].ParameterType;
				if (value != null && !p.IsInstanceOfType(value) && value is IConvertible) value = Convert.ChangeType(value, p);
				args = new object[] { value };
			}
			IEnumerator routine;
			try { routine = (IEnumerator)method.Invoke(owner, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			return Start(owner, routine, methodName);
		}

		internal static void StopWhere(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in running) if (!c.done && match(c)) c.done = true;
		}

		internal static void Clear() { StopWhere(c => true); running.Clear(); }

		// Runs the routine until it yields something to wait for; a yielded IEnumerator runs nested in place.
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingFor = yielded;
				c.resumeFrame = yielded is WaitForEndOfFrame && EngineLoop.inFrame ? EngineLoop.begun : EngineLoop.begun + 1;
				if (yielded is WaitForSeconds wait) c.resumeTime = EngineLoop.now + wait.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (EngineLoop.begun < c.resumeFrame) return false;
			if (c.waitingFor is WaitForSeconds) return EngineLoop.now >= c.resumeTime - 1e-6;
			if (c.waitingFor is Coroutine inner) return inner.done;
			if (c.waitingFor is AsyncOperation op) return op.isDone;
			return true;
		}

		// One pass over the running coroutines: those waiting for the end of the frame, or all the others.
		internal static void Advance(bool endOfFrame)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (Object.IsGone(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if ((c.waitingFor is WaitForEndOfFrame) == endOfFrame && Ready(c)) Step(c);
			}
			running.RemoveAll(c => c.done);
		}
	}
}
