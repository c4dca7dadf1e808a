// Stand-in for the Unity engine (UnityEngine): the bridge to Android's Java classes, which here calls the C# class whose
// full name is the Java class name, and the way such a plugin sends messages back (com.unity3d.player.UnityPlayer).
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
		internal readonly Type type;
		readonly object instance; // null for a class

		internal AndroidJavaObject (Type type, object instance) { this.type = type; this.instance = instance; }

		// No Java reference is held here, so there is nothing to release.
		public void Dispose () {}

		public void Call (string methodName, params object[] args) => Invoke(methodName, args);
		public T Call<T> (string methodName, params object[] args) => Convert<T>(Invoke(methodName, args));

		internal object Invoke (string methodName, object[] args)
		{
			BindingFlags flags = Any | BindingFlags.InvokeMethod | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
			try {
				return type.InvokeMember(methodName, flags, null, instance, args ?? new object[0]);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal object GetStatic (string fieldName)
		{
			FieldInfo field = type.GetField(fieldName, Any | BindingFlags.Static);
			if (field == null) throw new MissingFieldException(type.FullName, fieldName);
			return field.GetValue(null);
		}

		// Objects come back wrapped, as Java objects do; null stays null.
		internal static T Convert<T> (object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)Wrap(value);
			if (typeof(T) == typeof(AndroidJavaObject[])) return value == null ? default(T) : (T)(object)((Array)value).Cast<object>().Select(Wrap).ToArray();
			if (value == null) return default(T);
			return value is T t ? t : (T)System.Convert.ChangeType(value, typeof(T));
		}

		static AndroidJavaObject Wrap (object value) => value == null ? null : value as AndroidJavaObject ?? new AndroidJavaObject(value.GetType(), value);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base(Find(className), null) {}

		static Type Find (string className)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			if (type == null) throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
			return type;
		}

		public void CallStatic (string methodName, params object[] args) => Invoke(methodName, args);
		public T GetStatic<T> (string fieldName) => Convert<T>(GetStatic(fieldName));
	}
}

namespace com.unity3d.player
{
	using UnityEngine;

	public static class UnityPlayer
	{
		// From any thread; delivered at the start of the next frame, as GameObject.Find(name).SendMessage.
		public static void UnitySendMessage (string gameObjectName, string methodName, string message)
		{
			MainThread.Post(() => {
				GameObject target = GameObject.Find(gameObjectName);
				if (target == null) Debug.LogError("UnitySendMessage: object " + gameObjectName + " not found");
				else target.SendMessage(methodName, message);
			});
		}
	}
}
