// Stand-in for the Unity engine (not the engine itself): the device. Java calls are recorded and handed to the
// device stand-in the host sets (UnityHost.AndroidDevice); with none, a call does nothing and returns the default.
// Ping does a real ICMP echo; Handheld.Vibrate has nothing to shake.
using System;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One call through AndroidJavaClass/AndroidJavaObject: the Java object or class, the method or static field, the arguments.
	public sealed class AndroidJavaCall
	{
		public string Target { get; internal set; }
		public string Member { get; internal set; }
		public object[] Args { get; internal set; }
		public override string ToString() { return Target + "." + Member + "(" + string.Join(", ", Args) + ")"; }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string javaName;
		internal AndroidJavaObject(string javaName) { this.javaName = javaName; }

		internal object Send(string member, object[] args, Type result)
		{
			var call = new AndroidJavaCall { Target = javaName, Member = member, Args = args ?? new object[0] };
			UnityHost.AndroidCalls.Add(call);
			object r = UnityHost.AndroidDevice?.Invoke(call);
			// A Java object handed back stands for what the call named, so calls on it are recorded too.
			if (r == null && result == typeof(AndroidJavaObject)) return new AndroidJavaObject(javaName + "." + member);
			if (r == null || result == null) return result != null && result.IsValueType ? Activator.CreateInstance(result) : null;
			return result.IsInstanceOfType(r) ? r : Convert.ChangeType(r, result, System.Globalization.CultureInfo.InvariantCulture);
		}

		public void Call(string methodName, params object[] args) { Send(methodName, args, null); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)Send(methodName, args, typeof(ReturnType)); }
		public FieldType GetStatic<FieldType>(string fieldName) { return (FieldType)Send(fieldName, null, typeof(FieldType)); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public sealed class Ping
	{
		readonly Task<int> reply;

		public Ping(string address) { reply = Echo(address); }

		static async Task<int> Echo(string address)
		{
			try
			{
				using (var p = new System.Net.NetworkInformation.Ping())
				{
					var r = await p.SendPingAsync(address, 1000).ConfigureAwait(false);
					return r.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)r.RoundtripTime : -1;
				}
			}
			catch (Exception) { return -1; }
		}

		public bool isDone { get { return reply.IsCompleted; } }
		// The round trip in milliseconds, -1 when it failed; read once isDone.
		public int time { get { return reply.IsCompleted ? reply.Result : -1; } }
		public void DestroyPing() { }
	}
}
