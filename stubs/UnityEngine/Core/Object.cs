// Stand-in for Unity's UnityEngine.Object (engine not available here): a destroyed object equals null; Instantiate copies a whole
// hierarchy with its components as Unity's serialization does, pointing references inside it at the copies; Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroyed objects compare equal to null. Destroy queues the object with the host until a due
	/// time. Instantiate rebuilds a GameObject tree with CopyTree, then copies the saved fields of
	/// each non-Transform component, pointing references inside the tree at the copies.
	/// </summary>
	public class Object
	{
		static int _LastId;
		int _Id = ++_LastId;
		internal string _Name = "";
		internal bool _Destroyed;

		public string name
		{
			get => this is Component c ? c.gameObject._Name : _Name;
			set { if (this is Component c) c.gameObject._Name = value; else _Name = value; }
		}

		public int GetInstanceID() => _Id;
		public override string ToString() => $"{name} ({GetType().FullName})";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
		public override int GetHashCode() => _Id;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._Destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, false);
		/// <summary>Copies under parent; worldPositionStays false keeps the local position, rotation and scale.</summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object => (T)Copy(original, parent, worldPositionStays);

		/// <summary>Destroyed at the end of the frame, or after t seconds.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) Host.Doomed.Add((obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj) => Host.Kill(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject._Scene = Host.KeptScene;
		}

		/// <summary>
		/// Only components on live objects are searched, so asking for GameObject finds nothing
		/// here, unlike Unity, where FindObjectOfType can return GameObjects.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Host.Objects)
				if (go.Live)
					foreach (var c in go._Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		static Object Copy(Object original, Transform parent, bool stays)
		{
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// An object with no GameObject gets a shallow MemberwiseClone, so its reference
				// fields are shared with the original, unlike Unity's Instantiate, which copies
				// serialized data.
				var asset = (Object)original.MemberwiseClone();
				asset._Id = ++_LastId;
				asset._Name = original._Name + "(Clone)";
				return asset;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var root = CopyTree(source, map);
			root._Name = source._Name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
				{
					CopyFields(c, pair.Value, map, 0);
					if (c is Behaviour b) ((Behaviour)pair.Value)._Enabled = b._Enabled;
				}
			if (parent != null) root.transform.SetParent(parent, stays);
			Host.SyncTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src._Name) { tag = src.tag, layer = src.layer, _ActiveSelf = src._ActiveSelf };
			if (src.transform is RectTransform rect) dst.AddComponent<RectTransform>().sizeDelta = rect.sizeDelta;
			Transform from = src.transform, to = dst.transform;
			to._Pos = from._Pos;
			to._Rot = from._Rot;
			to._Scale = from._Scale;
			map[src] = dst;
			map[from] = to;
			foreach (var c in src._Components) if (!(c is Transform)) map[c] = dst.Attach(c.GetType());
			foreach (var child in from._Children)
			{
				var copy = CopyTree(child.gameObject, map).transform;
				copy._Parent = to;
				to._Children.Add(copy);
			}
			return dst;
		}

		static readonly Dictionary<Type, FieldInfo[]> _Fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>
		/// The fields Unity would serialize: in the game's classes the public and [SerializeField] ones, in the engine's own (these stand-ins)
		/// all; of data types only (values, strings, Objects, arrays and List of them, [Serializable] classes), so runtime state is not shared.
		/// </summary>
		static FieldInfo[] Fields(Type type)
		{
			if (_Fields.TryGetValue(type, out var fields)) return fields;
			var list = new List<FieldInfo>();
			for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((engine ? !f.IsDefined(typeof(NonSerializedAttribute)) : SerializeField.IsSaved(f) && !f.IsInitOnly) && IsData(f.FieldType))
						list.Add(f);
			}
			return _Fields[type] = list.ToArray();
		}

		static bool IsData(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t.IsArray && t.GetArrayRank() == 1 && IsData(t.GetElementType())
			|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsData(t.GetGenericArguments()[0])
			|| t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
				case string _: return v;
				case ValueType _: return v;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return array;
				case IList l:
					var list = (IList)Activator.CreateInstance(l.GetType());
					foreach (var e in l) list.Add(CopyValue(e, map, depth));
					return list;
				default:
					if (depth > 8) return null;
					var type = v.GetType();
					var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(null)
						?? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
					CopyFields(v, n, map, depth + 1);
					return n;
			}
		}
	}
}
