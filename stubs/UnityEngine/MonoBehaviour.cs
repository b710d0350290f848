// Stand-in for the Unity engine (scripts, invokes, coroutines, messages): plain, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		internal override void Cloned() => awoken = started = live = false;

		// Invokes go on while the object is inactive; they stop when it is destroyed or cancelled.
		public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
		public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);

		// Runs to its first yield now; stops when the object is inactive or destroyed.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			EngineLoop.routines.Add(c);
			EngineLoop.Step(c);
			return c;
		}

		public static void print(object message) => Debug.Log(message);
	}

	internal sealed class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public double time;
		public float rate;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal bool done;
		internal int frame;
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// The base operation is done at once here; in Unity isDone stays false until the load
		/// behind it finishes.
		/// </summary>
		public virtual bool isDone => true;
		internal virtual void Wait() { }
	}

	// Finds and calls script methods by name (public or not, also in base classes), as the engine does.
	internal static class Msg
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (!cache.TryGetValue(type, out var byName)) cache[type] = byName = new Dictionary<string, MethodInfo>();
			if (byName.TryGetValue(name, out var found)) return found;
			MethodInfo m = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					mi => mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1);
			return byName[name] = m;
		}

		// An exception is printed and does not stop the caller.
		internal static object Send(MonoBehaviour target, string name, object arg = null)
		{
			var m = Find(target.GetType(), name);
			if (m == null) return null;
			try
			{
				object[] args = null;
				if (m.GetParameters() is var ps && ps.Length == 1)
				{
					var p = ps[0].ParameterType;
					if (arg is IConvertible && p.IsPrimitive && !p.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, p, CultureInfo.InvariantCulture);
					args = new[] { arg ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
				}
				return m.Invoke(target, args);
			}
			catch (Exception e) { Report(e); return null; }
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}
	}
}
