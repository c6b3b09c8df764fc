// Stand-in for Unity's UnityEngine.EventSystems (engine not available here): handler interfaces, event data, ExecuteEvents, and an EventSystem that hit-tests the UI graphics and sends mouse pointer events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position;
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);

		/// <summary>Handlers of T on target that are active and enabled.</summary>
		static List<T> Handlers<T>(GameObject target)
		{
			var list = new List<T>();
			if (target != null && target.activeInHierarchy)
				foreach (var h in target.GetComponents<T>())
					if (!(h is Behaviour b) || b.enabled) list.Add(h);
			return list;
		}

		/// <summary>Calls functor on every component of target implementing T; true when there was one.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
		{
			var list = Handlers<T>(target);
			foreach (var h in list) functor(h, eventData);
			return list.Count > 0;
		}

		/// <summary>The first object from root up its parents that handles T.</summary>
		public static GameObject GetEventHandler<T>(GameObject root)
		{
			for (var t = root == null ? null : root.transform; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			return null;
		}
	}

	/// <summary>Each frame the mouse button is held or released (Input), hit-tests the graphics and sends enter/exit, down, up and click to their handlers.</summary>
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public int pixelDragThreshold = 10;
		PointerEventData _Data;
		GameObject _Over, _Press;

		void OnEnable() => current = this;

		void Update()
		{
			if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) return;
			var d = _Data ??= new PointerEventData(this);
			d.position = Input.mousePosition;
			var hits = new List<RaycastResult>();
			RaycastAll(d, hits);
			var over = hits.Count > 0 ? hits[0].gameObject : null;
			if (over != _Over)
			{
				ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IPointerExitHandler>(_Over), d, ExecuteEvents.pointerExitHandler);
				_Over = over;
				ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IPointerEnterHandler>(over), d, ExecuteEvents.pointerEnterHandler);
			}
			if (Input.GetMouseButtonDown(0))
			{
				_Press = ExecuteEvents.GetEventHandler<IPointerDownHandler>(over);
				ExecuteEvents.Execute(_Press, d, ExecuteEvents.pointerDownHandler);
				_Press = _Press ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			}
			if (Input.GetMouseButtonUp(0) && _Press != null)
			{
				ExecuteEvents.Execute(_Press, d, ExecuteEvents.pointerUpHandler);
				if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(over) == _Press)
					ExecuteEvents.Execute(_Press, d, ExecuteEvents.pointerClickHandler);
				_Press = null;
			}
		}

		/// <summary>Enabled raycast-target graphics under the position, top-most (last in hierarchy order) first.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			// stable sort of the newest first: of two roots, the one enabled later is on top
			var hits = Enumerable.Reverse(Graphic.Live).Where(g => g.raycastTarget && g.Contains(eventData.position));
			foreach (var g in hits.OrderByDescending(g => g.transform, Comparer<Transform>.Create(Order)))
				raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
		}

		/// <summary>Compares hierarchy order (depth first, parents before children).</summary>
		static int Order(Transform a, Transform b)
		{
			var pa = Path(a); var pb = Path(b);
			for (int i = 0; i < pa.Count && i < pb.Count; i++)
				if (pa[i] != pb[i]) return pa[i] - pb[i];
			return pa.Count - pb.Count;
		}

		static List<int> Path(Transform t)
		{
			var p = new List<int>();
			for (; t != null; t = t.parent) p.Insert(0, t.GetSiblingIndex());
			return p;
		}
	}
}
