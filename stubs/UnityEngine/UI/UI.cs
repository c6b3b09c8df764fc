// Stand-in for Unity's UnityEngine.UI (engine not available here): Graphic, Text, Image, Button, Slider, CanvasScaler and layout groups, plus Canvas, CanvasGroup and RectOffset; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	[System.Serializable]
	public class RectOffset
	{
		public int top, bottom;
	}
}

namespace UnityEngine.UI
{
	/// <summary>A UI element that can be hit by the EventSystem: its RectTransform (centred on its position, sizeDelta scaled by the parents) in the screen, or in the world of its canvas camera.</summary>
	public class Graphic : UIBehaviour
	{
		internal static readonly List<Graphic> Live = new List<Graphic>();
		public Color color = Color.white;
		public bool raycastTarget = true;

		void OnEnable() => Live.Add(this);
		void OnDisable() => Live.Remove(this);

		internal bool Contains(Vector2 screen)
		{
			if (!(transform is RectTransform rt)) return false;
			var canvas = GetComponentInParent<Canvas>();
			var cam = canvas == null ? null : canvas.worldCamera;
			Vector3 p = cam == null ? (Vector3)screen : cam.ScreenToWorldPoint(screen);
			var c = transform.position;
			var s = Vector3.Scale(rt.sizeDelta, transform.lossyScale);
			return Mathf.Abs(p.x - c.x) * 2f <= Mathf.Abs(s.x) && Mathf.Abs(p.y - c.y) * 2f <= Mathf.Abs(s.y);
		}
	}

	/// <summary>Text; its preferred size is estimated from the characters (half a font size for ASCII, a full one otherwise) and lines.</summary>
	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public float lineSpacing = 1f;

		string[] Lines => (text ?? "").Split('\n');
		public float preferredWidth => Lines.Max(l => l.Sum(ch => ch < 128 ? .5f : 1f)) * fontSize;
		public float preferredHeight => Lines.Length * fontSize * lineSpacing;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float _Fill = 1f;
		public float fillAmount { get => _Fill; set => _Fill = Mathf.Clamp01(value); }

		public void SetNativeSize()
		{
			if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors;
		public Image image => GetComponent<Image>();

		/// <summary>Interactable, and no CanvasGroup above it turns interaction off.</summary>
		public bool IsInteractable()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && !g.interactable) return false;
			}
			return interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		// created on first use, so a copied button never shares the listeners of its original
		ButtonClickedEvent _OnClick;
		public ButtonClickedEvent onClick => _OnClick ??= new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (enabled && gameObject.activeInHierarchy && IsInteractable()) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		float _Value;
		public float value { get => _Value; set => _Value = Mathf.Clamp01(value); }
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
		public float matchWidthOrHeight;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100f, 100f), spacing;
	}
}
