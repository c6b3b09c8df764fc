using System;

namespace LansaNo.App.View
{
	/// <summary>
	/// 武器一覧の並び順
	/// </summary>
	public enum SortType
	{
		Get,	// 入手順
		Atk,	// 攻撃力順
		Rarity,	// レア度順
		Level,	// レベル順
	}

	/// <summary>
	/// 武器選択画面
	/// </summary>
	public interface IWeaponSelect
	{
		/// <summary>スロットに武器を選ぶ</summary>
		void OnSelect(int slot, WeaponParameter parameter);
		/// <summary>並び替え</summary>
		void OnSort(SortType sortType);
		/// <summary>
		/// SortButton highlights the button matching the emitted type and resets the others.
		/// </summary>
		IObservable<SortType> StreamSort();
		/// <summary>装備中の武器番号(スロット順)</summary>
		IObservable<int[]> StreamEquip();
	}

	/// <summary>
	/// 強化画面の装備スロット
	/// </summary>
	public interface IEquipmentSlot
	{
		/// <summary>
		/// The call is broadcast to every slot, and each slot keeps only its own slot number.
		/// </summary>
		void UpdateEquip(EquipData equip);
		void UpdateSlotInfo();
		/// <summary>所持コインで強化できるかを表示</summary>
		void UpdateEnhancement(CustomInteger total);
		void SetAnimOpen();
		void SetAnimEquip(EquipData equip);
	}
}
