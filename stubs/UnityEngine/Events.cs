// Stand-in for the Unity engine (not Unity's code): UnityEvent with run-time listeners and the persistent
// listeners that Unity's editor sets (a target object, a method name and its arguments), copied by Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		class PersistentCall
		{
			public object target;
			public string method;
			public object[] args;
		}

		List<PersistentCall> persistent = new List<PersistentCall>();

		/// <summary> A listener as Unity's editor sets it: the method of that name on the target, with these arguments. </summary>
		public void AddPersistentListener(Object target, string methodName, params object[] args)
		{
			persistent.Add(new PersistentCall { target = target, method = methodName, args = args });
		}

		protected void InvokePersistent()
		{
			foreach (PersistentCall call in persistent.ToArray())
			{
				var method = call.target.GetType().GetMethods().First(m => m.Name == call.method && m.GetParameters().Length == call.args.Length);
				Host.Invoke(method, call.target, call.args);
			}
		}

		internal UnityEventBase Copy(Func<object, object> remap)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			copy.persistent = persistent.Select(p => new PersistentCall { target = remap(p.target), method = p.method, args = p.args.Select(remap).ToArray() }).ToList();
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent();
			foreach (UnityAction<T0> call in calls.ToArray())
				call(arg0);
		}
	}
}
