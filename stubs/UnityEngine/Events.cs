// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent with runtime and scene-wired listeners).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		/// <summary>Listeners a scene file would hold: a target and a method name. Instantiate copies them; runtime listeners it does not.</summary>
		internal readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

		public void AddPersistentListener(Object target, string method) { persistent.Add(new KeyValuePair<Object, string>(target, method)); }

		public int GetPersistentEventCount() { return persistent.Count; }

		public Object GetPersistentTarget(int index) { return persistent[index].Key; }

		public string GetPersistentMethodName(int index) { return persistent[index].Value; }

		protected void InvokePersistent(object arg)
		{
			foreach (KeyValuePair<Object, string> p in persistent.ToArray())
			{
				if (p.Key == null) continue;
				// "Method(value)": a call with a static argument (the scene's bool/int/float/string argument modes)
				string name = p.Value, literal = null;
				int br = name.IndexOf('(');
				if (br > 0) { literal = name.Substring(br + 1, name.Length - br - 2); name = name.Substring(0, br); }
				MethodInfo m = null;
				foreach (MethodInfo c in p.Key.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (c.Name == name && c.GetParameters().Length <= 1) { m = c; if (c.GetParameters().Length == (literal == null ? 0 : 1)) break; }
				if (m == null) { Debug.LogError("Missing method " + p.Value + " on " + p.Key); continue; }
				try
				{
					if (literal != null && m.GetParameters().Length == 1) arg = Convert.ChangeType(literal, m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
					m.Invoke(p.Key, m.GetParameters().Length == 0 ? null : new object[] { arg });
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
		}

		protected static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal UnityEventBase CloneFor(Dictionary<object, object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (KeyValuePair<Object, string> p in persistent)
				copy.persistent.Add(new KeyValuePair<Object, string>((Object)Engine.Remap(p.Key, map), p.Value));
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		/// <summary>
		/// Listeners can only be added here; Unity's UnityEvent also has RemoveListener and
		/// RemoveAllListeners.
		/// </summary>
		public void AddListener(UnityAction call) { calls.Add(call); }

		public void Invoke()
		{
			InvokePersistent(null);
			foreach (UnityAction c in calls.ToArray()) Guard(() => c());
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (UnityAction<T0> c in calls.ToArray()) Guard(() => c(arg0));
		}
	}
}
