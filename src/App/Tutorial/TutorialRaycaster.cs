/*
 * Forwards pointer, select, deselect and submit events that reach this object on to the GameObject
 * of TargetButton, so the button reacts as if it had been hit directly. Each handler calls
 * ExecuteEvents.Execute on that GameObject and hands over the original event data. TargetButton
 * must be assigned before any of these events arrive, because every handler dereferences it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LansaNo.App.Tutorial
{
	public class TutorialRaycaster : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
	{
		public Button TargetButton { get; set; }

		void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
		{
			// The lambda ignores its own ev argument and passes the captured eventData, so the
			// null passed as event data is never read; the other handlers below use the same
			// pattern.
			ExecuteEvents.Execute<IPointerDownHandler>(TargetButton.gameObject, null, (handler, ev) => handler.OnPointerDown(eventData));
		}

		void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
		{
			ExecuteEvents.Execute<IPointerUpHandler>(TargetButton.gameObject, null, (handler, ev) => handler.OnPointerUp(eventData));
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			ExecuteEvents.Execute<IPointerClickHandler>(TargetButton.gameObject, null, (handler, ev) => handler.OnPointerClick(eventData));
		}

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
		{
			ExecuteEvents.Execute<IPointerEnterHandler>(TargetButton.gameObject, null, (handler, ev) => handler.OnPointerEnter(eventData));
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
		{
			ExecuteEvents.Execute<IPointerExitHandler>(TargetButton.gameObject, null, (handler, ev) => handler.OnPointerExit(eventData));
		}

		void ISelectHandler.OnSelect(BaseEventData eventData)
		{
			ExecuteEvents.Execute<ISelectHandler>(TargetButton.gameObject, null, (handler, ev) => handler.OnSelect(eventData));
		}

		void IDeselectHandler.OnDeselect(BaseEventData eventData)
		{
			ExecuteEvents.Execute<IDeselectHandler>(TargetButton.gameObject, null, (handler, ev) => handler.OnDeselect(eventData));
		}

		void ISubmitHandler.OnSubmit(BaseEventData eventData)
		{
			ExecuteEvents.Execute<ISubmitHandler>(TargetButton.gameObject, null, (handler, ev) => handler.OnSubmit(eventData));
		}
	}
}
