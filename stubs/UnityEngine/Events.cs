// Stand-in for the Unity engine (events): plain, headless.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal List<Delegate> calls = new List<Delegate>();

		// A copy keeps the listeners, as a copied object keeps its saved ones.
		internal UnityEventBase Clone()
		{
			// This also copies listeners added by AddListener, while Unity keeps only persistent
			// ones when an object is copied.
			var c = (UnityEventBase)MemberwiseClone();
			c.calls = new List<Delegate>(calls);
			return c;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in calls.ToArray()) a(arg0, arg1); }
	}
}
