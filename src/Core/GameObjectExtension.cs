/*
 * Extension helpers for GameObjects: they send custom events down a hierarchy, find descendants by
 * name, and shorten GetComponent lookups for common UI and physics components.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace LansaNo.Core
{
	/// <summary>
	/// GameObject拡張クラス.
	/// </summary>
	public static class GameObjectExtension
	{
		/// <summary>
		/// イベント発火.
		/// </summary>
		public static void SendEvent(this GameObject go)
		{
			// Execute reports whether this object itself had a handler. Only when it has none does
			// the event go on to each child, depth first, so a handled object shields its whole
			// subtree.
			if (!ExecuteEvents.Execute<IReceiveEvent>(go, null, (target, ev) => target.OnReceive())) {
				for (var i = 0; i < go.transform.childCount; ++i) {
					SendEvent(go.transform.GetChild(i).gameObject);
				}
			}
		}

		/// <summary>
		/// イベント発火（オブジェクト渡し）.
		/// </summary>
		public static void SendEvent(this GameObject go, object obj)
		{
			if (!ExecuteEvents.Execute<IRecieveEventObject>(go, null, (target, ev) => target.OnReceive(obj))) {
				for (var i = 0; i < go.transform.childCount; ++i) {
					SendEvent(go.transform.GetChild(i).gameObject, obj);
				}
			}
		}

		public static GameObject FindObject(this GameObject parent, string name)
		{
			// Passing true includes inactive objects, and the list starts with parent itself, so a
			// parent with that name is returned first; null when nothing matches.
			var transformChilds = parent.GetComponentsInChildren<Transform>(true);

			foreach (var item in transformChilds) {
				if (item.name == name) {
					return (item.gameObject);
				}
			}

			return (null);
		}

		public static GameObject FindEx(this GameObject parent, string name)
		{
			// Transform.Find searches direct children only, unless the name is a slash-separated
			// path; null when not found.
			return (parent.transform.Find(name)?.gameObject);
		}

		public static RectTransform GetRectTransform(this GameObject go)
		{
			return (go.GetComponent<RectTransform>());
		}

		public static Image GetImage(this GameObject go)
		{
			return (go.GetComponent<Image>());
		}

		public static Button GetButton(this GameObject go)
		{
			return (go.GetComponent<Button>());
		}

		public static Text GetText(this GameObject go)
		{
			return (go.GetComponent<Text>());
		}

		public static Rigidbody GetRigidbody(this GameObject go)
		{
			return (go.GetComponent<Rigidbody>());
		}

		public static Rigidbody2D GetRigidbody2D(this GameObject go)
		{
			return (go.GetComponent<Rigidbody2D>());
		}

		public static SpriteRenderer GetSpriteRenderer(this GameObject go)
		{
			return (go.GetComponent<SpriteRenderer>());
		}
	}
}
