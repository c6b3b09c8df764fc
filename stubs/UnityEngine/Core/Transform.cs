// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine not available here): the hierarchy with local and world position,
// rotation and scale, sibling order and Find; a RectTransform's anchoredPosition is its local position and its size is sizeDelta.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform _Parent;
		internal readonly List<Transform> _Children = new List<Transform>();
		internal Vector3 _Pos;
		internal Quaternion _Rot = Quaternion.identity;
		internal Vector3 _Scale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get => _Pos; set => _Pos = value; }
		public Quaternion localRotation { get => _Rot; set => _Rot = value; }
		public Vector3 localScale { get => _Scale; set => _Scale = value; }
		public Vector3 localEulerAngles { get => _Rot.eulerAngles; set => _Rot = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => _Parent == null ? _Pos : _Parent.TransformPoint(_Pos);
			set => _Pos = _Parent == null ? value : _Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => _Parent == null ? _Rot : _Parent.rotation * _Rot;
			set => _Rot = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _Parent == null ? _Scale : Vector3.Scale(_Parent.lossyScale, _Scale);

		public Vector3 TransformPoint(Vector3 p)
		{
			for (var t = this; t != null; t = t._Parent) p = t._Pos + t._Rot * Vector3.Scale(t._Scale, p);
			return p;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_Parent != null) p = _Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(_Rot) * (p - _Pos);
			return new Vector3(Div(p.x, _Scale.x), Div(p.y, _Scale.y), Div(p.z, _Scale.z));
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public void Rotate(float xAngle, float yAngle, float zAngle) => _Rot = _Rot * Quaternion.Euler(xAngle, yAngle, zAngle);

		public void Rotate(Vector3 axis, float angle)
		{
			var a = axis.normalized * Mathf.Sin(angle * Mathf.Deg2Rad / 2f);
			_Rot = _Rot * new Quaternion(a.x, a.y, a.z, Mathf.Cos(angle * Mathf.Deg2Rad / 2f));
		}

		public Transform parent { get => _Parent; set => SetParent(value); }

		public Transform root
		{
			get
			{
				var t = this;
				while (t._Parent != null) t = t._Parent;
				return t;
			}
		}

		/// <summary>Moves under p (null: to the root of the scene it was in); OnEnable/OnDisable follow a change of activity.</summary>
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == _Parent) return;
			bool wasLive = gameObject.Live;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (p == null) gameObject._Scene = root.gameObject._Scene;
			_Parent?._Children.Remove(this);
			_Parent = p;
			p?._Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				_Scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasLive != gameObject.Live) Host.SyncTree(gameObject);
		}

		public int childCount => _Children.Count;
		public Transform GetChild(int index) => _Children[index];

		/// <summary>The child at a "/"-separated path of names.</summary>
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
				if ((t = t._Children.Find(c => c.name == part)) == null) return null;
			return t;
		}

		/// <summary>
		/// A root transform always reports index 0 in this stub, whereas Unity gives a root object
		/// its position among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => _Parent == null ? 0 : _Parent._Children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			// A root transform stays where it is in this stub, whereas Unity reorders root objects
			// within their scene.
			if (_Parent == null) return;
			var list = _Parent._Children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		internal RectTransform() { }

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}
}
