/*
 * Serves as the singleton UI hub with four parts: sprite lookups keyed by enum values, a broadcast
 * stream of UIEvent values, a header-text stream backed by a stack, and a gacha ticket count
 * mirrored into save data. Start loads the ticket count from SaveManager, and AddGachaTicket
 * writes each change back. PushHeader and PopHeader keep the stack and the stream in step.
 * SetHeaderText publishes a header without stacking it, and RestoreHeaderText republishes the
 * current top of the stack.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using static LansaNo.App.View.Header;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App
{
	/// <summary>
	/// UIを管理.
	/// </summary>
	[DisallowMultipleComponent]
	public class UIManager : PopupSystem
	{
		[SerializeField]
		private Sprite[] _SpriteRarity;
		
		[SerializeField]
		private Sprite[] _SpriteSpecial;
		
		[SerializeField]
		private Sprite[] _SpriteSpecialBig;
		
		[SerializeField]
		private Sprite[] _SpriteShellType;
		
		[SerializeField]
		private Sprite[] _SpriteShellTypeBig;
		
		[SerializeField]
		private Sprite[] _SpriteShellTypeBig_en;
		
		[SerializeField]
		private Sprite[] _SpriteShellTypeBig_zh;
		
		private Subject<UIEvent> _StreamEvent = new Subject<UIEvent>();

		private ReactiveProperty<int> _StreamGachaTicket = new ReactiveProperty<int>();

		private Subject<Parameter> _StreamHeader = new Subject<Parameter>();

		private Stack<Parameter> _StackHeader = new Stack<Parameter>();

		public static UIManager Instance
		{
			// The cast throws InvalidCastException if the registered PopupSystem singleton is not
			// a UIManager.
			get { return (UIManager) Singleton<PopupSystem>.Instance; }
		}

		public IObservable<UIEvent> StreamEvent
		{
			get { return _StreamEvent; }
		}

		public IObservable<int> StreamGachaTicket
		{
			get { return _StreamGachaTicket; }
		}

		private void Start()
		{
			// 残りガチャチケットを設定.
			_StreamGachaTicket.Value = SaveManager.Instance.Game.GachaTicket;
		}

		public void ShowFromInspector(string nameUI)
		{
			// While a UI transition is running, the request is dropped, not queued.
			if (UIBase.IsTransition) return;

			Show(nameUI);
		}
		
		/// <summary>
		/// レアリティの画像を取得.
		/// </summary>
		/// <returns>The rarity sprite.</returns>
		/// <param name="rarity">Rarity.</param>
		public Sprite GetRaritySprite(Rarity rarity)
		{
			// The enum's integer value is used directly as the array index, so the inspector array
			// order must match the enum; an out-of-range value throws.
			return _SpriteRarity[(int) rarity];
		}
		
		//WeaponParameter.Special
		public Sprite GetSpecialSprite(SpecialType type)
		{
			return _SpriteSpecial[(int)type];
		}

		//WeaponParameter.Special
		public Sprite GetSpecialSpriteBig(SpecialType type)
		{
			return _SpriteSpecialBig[(int)type];
		}

		//WeaponParameter.Type
		public Sprite GetShellType(ShellType type, bool big)
		{
			// Shell types not named in the switch keep index 0 and get the same sprite as Normal.
			int index = 0;
			switch (type)
			{
				case ShellType.Normal:
					index = 0;
					break;
				case ShellType.Laser:
				case ShellType.Refraction:
				case ShellType.Through:
				case ShellType.BothSideLaser:
				case ShellType.FullScreen:
					index = 1;
					break;
				case ShellType.Reflection:
					index = 2;
					break;
			}

			return big ? GetShellTypeBigLang(index) : _SpriteShellType[index];
		}

		private Sprite GetShellTypeBigLang(int index)
		{
			// Japanese uses the base array, the three Chinese variants use the _zh array, and any
			// other language falls back to _en; each array needs at least three entries for
			// indexes 0 to 2.
			switch (AppLanguage.Language)
			{
				case SystemLanguage.Japanese:
					return _SpriteShellTypeBig[index];

				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
				case SystemLanguage.Chinese:
					return _SpriteShellTypeBig_zh[index];
				
				default:
					return _SpriteShellTypeBig_en[index];
			}
		}

		#region UIイベント通知

		/// <summary>
		/// イベントを通知.
		/// </summary>
		/// <param name="ev">Ev.</param>
		public void SendEvent(UIEvent ev)
		{
			_StreamEvent.OnNext(ev);
		}

		#endregion


		#region ヘッダー通知

		/// <summary>
		/// ヘッダーを監視.
		/// </summary>
		/// <returns>The header.</returns>
		public IObservable<Parameter> OnHeader()
		{
			return _StreamHeader;
		}

		/// <summary>
		/// ヘッター変更をプッシュ.
		/// </summary>
		/// <param name="textId">テキストId</param>
		public void PushHeader(string textId)
		{
			var param = new Parameter();
			param.TextId = textId;
			// Hierarchy is the depth before the push, so the first pushed header gets 0 and the
			// second gets 1.
			param.Hierarchy = _StackHeader.Count;
			_StackHeader.Push(param);

			_StreamHeader.OnNext(param);
		}

		/// <summary>
		/// 設定状態を戻す.
		/// </summary>
		public void PopHeader()
		{
			// Throws if the stack is empty. Otherwise it removes the top and republishes the new
			// top; with [A, B] it publishes A, and with only [A] it publishes null.
			var param = _StackHeader.Pop();

			if (_StackHeader.Count > 0)
			{
				param = _StackHeader.Pop();
				_StackHeader.Push(param);
			}
			else param = null;

			_StreamHeader.OnNext(param);
		}

		///<summary>
		///ヘーッダーを変更.
		/// </summary>
		/// <param name="textId"></param>
		public void SetHeaderText(string textId)
		{
			var param = new Parameter();
			param.TextId = textId;
			// Uses the depth that the next push would get, but leaves the stack unchanged, so
			// RestoreHeaderText can bring back the stacked header.
			param.Hierarchy = _StackHeader.Count;

			_StreamHeader.OnNext(param);
		}

		/// <summary>
		/// ヘッダーのテキストを戻す.
		/// </summary>
		public void RestoreHeaderText()
		{
			Parameter param = null;

			// Reads the top without removing it (pop then push back); on an empty stack,
			// subscribers receive null.
			if (_StackHeader.Count > 0)
			{
				param = _StackHeader.Pop();
				_StackHeader.Push(param);
			}
			else param = null;

			_StreamHeader.OnNext(param);
		}

		/// <summary>
		/// ガチャチケットを使用,獲得する.
		/// </summary>
		/// <param name="add"></param>
		public void AddGachaTicket(int add)
		{
			// Clamped at zero, so a count of 2 with add = -5 becomes 0, not -3.
			_StreamGachaTicket.Value = Mathf.Max(_StreamGachaTicket.Value + add, 0);
			
			var save = SaveManager.Instance;
			// Keeps the save data equal to the clamped value that subscribers see.
			save.Game.GachaTicket = _StreamGachaTicket.Value;
		}

		#endregion
	}
}
