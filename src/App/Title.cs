/*
 * Start-button handler: flags the title as over on GameController, then hides this object's whole
 * root.
 */
using UnityEngine;

using LansaNo.Core;

namespace LansaNo.App
{
	public class Title : MonoBehaviour
	{
		public void StartButton()
		{
			Singleton<GameController>.Instance.IsTitleOver = true;
			transform.root.gameObject.SetActive(false);
		}
	}

}
