using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// ガチャと課金アイテムの設定
	/// </summary>
	public class DataGacha : ScriptableObject
	{
		/// <summary>課金アイテム</summary>
		[Serializable]
		public class PurchaseData
		{
			public PurchaseItemType Type;
			/// <summary>数 (チケット枚数)</summary>
			public int Num;
		}

		/// <summary>レア度毎の確率 (R, SR, SSR の重み)</summary>
		public int[] Probability;
		/// <summary>コスト = (回数 - 1) ^ CostN * CostA + CostC</summary>
		public int CostN;
		/// <summary>
		/// Example: with CostN 2, CostA 10 and CostC 100, the third draw costs 2^2 * 10 + 100 =
		/// 140.
		/// </summary>
		public int CostA;
		public int CostC;
		/// <summary>持っている武器が出た時に戻るコストの割合</summary>
		public float SaleRate;
		/// <summary>課金アイテム (PurchaseItem の番号順)</summary>
		public List<PurchaseData> PurchaseList;
	}
}
