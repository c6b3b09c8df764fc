// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject (no Android device here): every call is logged; the activity's files dir answers a folder under Application.persistentDataPath.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Java class or field name; for a java.io.File, its path.</summary>
		readonly string _Name;
		public AndroidJavaObject(string name, params object[] args) => _Name = name;

		public T Call<T>(string method, params object[] args)
		{
			Debug.Log($"[Android] {_Name}.{method}");
			object r = method switch
			{
				"getFilesDir" => new AndroidJavaObject(System.IO.Path.Combine(Application.persistentDataPath, "internal")),
				"getCanonicalPath" => _Name,
				_ => null,
			};
			return r is T t ? t : default;
		}

		public T GetStatic<T>(string field)
		{
			Debug.Log($"[Android] {_Name}.{field}");
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(field) : default;
		}

		public void CallStatic(string method, params object[] args) => Debug.Log($"[Android] {_Name}.{method}({string.Join(", ", args)})");

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
