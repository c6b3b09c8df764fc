/*
 * Event-system handler interfaces: one receives a notification with no arguments, the other
 * receives an object payload.
 */
using UnityEngine.EventSystems;

namespace LansaNo.Core
{
	/// <summary>
	/// SendEventを受け取る.
	/// </summary>
	public interface IReceiveEvent : IEventSystemHandler
	{
		void OnReceive();
	}

	/// <summary>
	/// SendEventを受け取る（オブジェクト渡し）.
	/// </summary>
	public interface IRecieveEventObject : IEventSystemHandler
	{
		void OnReceive(object obj);
	}
}
