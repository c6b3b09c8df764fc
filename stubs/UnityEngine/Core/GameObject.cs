// Stand-in for Unity's UnityEngine.GameObject (engine not available here): components (looked up by class or interface), tag, layer,
// activity with OnEnable/OnDisable down the hierarchy, and the scene it belongs to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _Components = new List<Component>();
		internal bool _ActiveSelf = true, _Asset;
		internal string _Scene = Host.LoadingScene ?? Host.ActiveScene;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			_Name = name;
			Host.Objects.Add(this);
			transform = (Transform)Attach(typeof(Transform));
		}

		public GameObject gameObject => this;
		public bool activeSelf => _ActiveSelf;

		public bool activeInHierarchy
		{
			get
			{
				for (var t = transform; t != null; t = t._Parent) if (!t.gameObject._ActiveSelf) return false;
				return true;
			}
		}

		/// <summary>In a scene (not an asset, not destroyed) and active: gets messages, is found, collides.</summary>
		internal bool Live => !_Destroyed && activeInHierarchy && !transform.root.gameObject._Asset;

		public void SetActive(bool value)
		{
			if (_ActiveSelf == value) return;
			_ActiveSelf = value;
			Host.SyncTree(this);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c._Go = this;
			_Components.Add(c);
			Host.Register(c);
			return c;
		}

		/// <summary>Adds a component; Awake and OnEnable run at once when the object is active (after the build inside Host.Load).
		/// A RectTransform takes the place of the Transform.</summary>
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!(transform is RectTransform)) UseRect();
				return transform;
			}
			var c = Attach(type);
			if (c is MonoBehaviour m) Host.Sync(m);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		void UseRect()
		{
			Transform old = transform, rect = new RectTransform { _Go = this, _Pos = old._Pos, _Rot = old._Rot, _Scale = old._Scale, _Parent = old._Parent };
			rect._Children.AddRange(old._Children);
			foreach (var child in rect._Children) child._Parent = rect;
			if (old._Parent != null) old._Parent._Children[old._Parent._Children.IndexOf(old)] = rect;
			_Components[0] = rect;
			transform = rect;
			old._Destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (var c in _Components) if (c is T t) return t;
			return default;
		}

		public T[] GetComponents<T>() => _Components.OfType<T>().ToArray();

		/// <summary>Depth first from this object, active objects only unless includeInactive.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> into)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			into.AddRange(go._Components.OfType<T>());
			foreach (var t in go.transform._Children) Collect(t.gameObject, includeInactive, into);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t._Parent)
				foreach (var c in t.gameObject._Components) if (c is T found) return found;
			return default;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Objects.Where(g => g.tag == tag && g.Live).ToArray();
		public static GameObject FindGameObjectWithTag(string tag) => Host.Objects.FirstOrDefault(g => g.tag == tag && g.Live);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
	}
}
