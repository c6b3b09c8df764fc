/*
 * Customization screen with no background and a fixed header text id. Through an observable it
 * publishes true when opened and false when closed, for IPreview listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.App.View
{
using UnityEngine.EventSystems;
using LansaNo.Core.UI;
using LansaNo.Core;
using LansaNo.Utility;
using LansaNo.App;
using UniRx;
/// <summary>
/// カスタム
/// </summary>
public class Custom : UIBase, IPreview
{
	Subject<bool> _StreamActivated = new Subject<bool>();

	public override bool IsEnableBg
	{
		get { return false; }
	}

	protected override string HeaderTextId
	{
		get { return "Text_Custom"; }
	}

	void Start()
	{
	}

	public override void OnOpen()
	{
		base.OnOpen();

		_StreamActivated.OnNext(true);
	}

	public override void OnClose()
	{
		base.OnClose();

		_StreamActivated.OnNext(false);
	}
	
	/// <summary>
	/// The subject does not replay, so a subscriber added while the screen is open gets nothing
	/// until the next close.
	/// </summary>
	public System.IObservable<bool> OnActivated()
	{
		return _StreamActivated;
	}
}
}
