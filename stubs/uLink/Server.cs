// Stand-in for the game's server: it decides nothing; whoever plays the server sends its answers and reads what the client sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace uLink
{
	public static class Server
	{
		public static string Address = "localhost";
		public static int Port = 7010;
		public static readonly List<Message> Received = new List<Message>();

		public class Message
		{
			public readonly int ViewID;
			public readonly string Name;
			public readonly object[] Args;
			public Message(int viewID, string name, object[] args) { ViewID = viewID; Name = name; Args = args; }
			public override string ToString() { return Name + "(" + string.Join(", ", Args.Select(Show)) + ")"; }

			static string Show(object a)
			{
				if (a == null) return "null";
				if (a is string) return "\"" + a + "\"";
				if (a is Array) return "[" + string.Join(", ", ((Array)a).Cast<object>().Select(Show)) + "]";
				return Convert.ToString(a, CultureInfo.InvariantCulture);
			}
		}

		// Calls the [RPC] method of that name on the components of the GameObject holding the NetworkView with that view id;
		// its time stamp says it was sent a frame before, as a message crossing a network arrives after it was sent.
		public static void Send(int viewID, string name, params object[] args)
		{
			args = args ?? new object[0];
			NetworkView view = UnityEngine.Object.FindObjectsOfType(typeof(NetworkView)).Cast<NetworkView>()
				.FirstOrDefault(v => v != null && v.viewID.id == viewID);
			if (view == null) throw new ArgumentException("No NetworkView with view id " + viewID);
			bool found = false;
			foreach (UnityEngine.MonoBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
			{
				if (b == null || b.gameObject != view.gameObject) continue;
				MethodInfo m = FindRPC(b.GetType(), name);
				if (m == null) continue;
				found = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] call = args;
				if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo))
					call = args.Concat(new object[] { new NetworkMessageInfo { timestamp = Network.time - UnityEngine.Time.deltaTime, networkView = view } }).ToArray();
				if (call.Length != ps.Length)
					throw new ArgumentException(name + " takes " + ps.Length + " arguments, not " + args.Length);
				object result = Invoke(m, b, call.Select((a, i) => ConvertTo(a, ps[i].ParameterType, name)).ToArray());
				if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
			}
			if (!found) throw new ArgumentException("No [RPC] method " + name + " on the object of view id " + viewID);
		}

		// Disconnects the client.
		public static void Drop()
		{
			Network.status = NetworkStatus.Disconnected;
			Network.Broadcast("uLink_OnDisconnectedFromServer");
		}

		static MethodInfo FindRPC(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.IsDefined(typeof(UnityEngine.RPCAttribute), true)) return m;
			return null;
		}

		static object ConvertTo(object a, Type type, string rpc)
		{
			if (a == null || type.IsInstanceOfType(a)) return a;
			try
			{
				if (type.IsArray && a is Array)
				{
					Array from = (Array)a, to = Array.CreateInstance(type.GetElementType(), from.Length);
					for (int i = 0; i < from.Length; i++) to.SetValue(ConvertTo(from.GetValue(i), type.GetElementType(), rpc), i);
					return to;
				}
				if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(a, CultureInfo.InvariantCulture));
				if (a is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(a, type, CultureInfo.InvariantCulture);
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { }
			throw new ArgumentException(rpc + ": cannot pass " + a.GetType().Name + " " + a + " as " + type.Name);
		}

		// Invokes, letting the method's own exception through unwrapped.
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}
	}
}
