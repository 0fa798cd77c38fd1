// Part of the stand-in for Unity's engine library (UnityEngine.dll): sends a message to a script
// by name, as Unity does, to a public or private method of its class or a base class. Explicit
// interface implementations are never messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Messages
	{
		private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Calls the method of that name taking those arguments (or none, where it takes none);
		/// false when the script has no such method.</summary>
		public static bool Send(MonoBehaviour target, string methodName, params object[] args)
		{
			MethodInfo method = Find(target.GetType(), methodName, args.Length);
			if (method == null && args.Length > 0) method = Find(target.GetType(), methodName, 0);
			if (method == null) return false;
			object[] passed = method.GetParameters().Length == 0 ? null : args;
			try
			{
				method.Invoke(target, passed);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, target);
			}
			return true;
		}

		internal static MethodInfo Find(Type type, string methodName, int argumentCount)
		{
			var key = (type, methodName, argumentCount);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length == argumentCount)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			cache[key] = found;
			return found;
		}
	}
}
