/*
 * Manages one local notification under a fixed id. The notification is cancelled at start and
 * whenever the app resumes, and it is scheduled with the product name and a localized message when
 * the app pauses.
 */
using UniRx;
using UnityEngine;
using System;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.App;
using UnityEngine.SceneManagement;
namespace LansaNo.Utility
{
public class LocalNotificationController : MonoBehaviour
{
	private const int LocalNotificationNo = 1;

	[SerializeField]
	private string _MessageId = String.Empty;

	private void Awake()
	{
		// Survives scene loads, so pause and resume events are always handled.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	private void Start()
	{
		// Clears any notification still pending from the last session.
		Plugins.CancelLocalNotification(LocalNotificationNo);
	}

	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			string work = TextData.Get(_MessageId);
			Plugins.SendLocalNotification(0, LocalNotificationNo, Application.productName, work, 1);
		}
		else
		{
			Plugins.CancelLocalNotification(LocalNotificationNo);
		}
	}
}
}
