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
			ExecuteEvents.Execute<IPointerDownHandler>(TargetButton.gameObject, null, (_IPointerDownHandler, ev) => _IPointerDownHandler.OnPointerDown(eventData));
		}

		void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
		{
			ExecuteEvents.Execute<IPointerUpHandler>(TargetButton.gameObject, null, (_IPointerUpHandler, ev) => _IPointerUpHandler.OnPointerUp(eventData));
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			ExecuteEvents.Execute<IPointerClickHandler>(TargetButton.gameObject, null, (_IPointerClickHandler, ev) => _IPointerClickHandler.OnPointerClick(eventData));
		}

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
		{
			ExecuteEvents.Execute<IPointerEnterHandler>(TargetButton.gameObject, null, (_IPointerEnterHandler, ev) => _IPointerEnterHandler.OnPointerEnter(eventData));
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
		{
			ExecuteEvents.Execute<IPointerExitHandler>(TargetButton.gameObject, null, (_IPointerExitHandler, ev) => _IPointerExitHandler.OnPointerExit(eventData));
		}

		void ISelectHandler.OnSelect(BaseEventData eventData)
		{
			ExecuteEvents.Execute<ISelectHandler>(TargetButton.gameObject, null, (_ISelectHandler, ev) => _ISelectHandler.OnSelect(eventData));
		}

		void IDeselectHandler.OnDeselect(BaseEventData eventData)
		{
			ExecuteEvents.Execute<IDeselectHandler>(TargetButton.gameObject, null, (_IDeselectHandler, ev) => _IDeselectHandler.OnDeselect(eventData));
		}

		void ISubmitHandler.OnSubmit(BaseEventData eventData)
		{
			ExecuteEvents.Execute<ISubmitHandler>(TargetButton.gameObject, null, (_ISubmitHandler, ev) => _ISubmitHandler.OnSubmit(eventData));
		}
	}
}
