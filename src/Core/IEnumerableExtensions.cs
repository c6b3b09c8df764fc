/*
 * Picks the first element whose selected key equals the smallest or largest key.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace LansaNo.Core
{
	/// <summary>
	/// IEnumerableの拡張メソッド
	/// 【Unity仕様追加】
	/// </summary>
	public static class IEnumerableExtensions
	{
		/// <summary>
		/// 最も小さい値を持つ要素を取得する
		/// ※Minと違い、先頭の要素のみ返す
		/// </summary>
		public static TSource FindMin<TSource, TResult>(this IEnumerable<TSource> self, Func<TSource, TResult> selector)
		{
			// The minimum is recomputed for each element tested. For keys 3, 1, 1 the first 1 is
			// returned, and an empty sequence throws.
			return (self.First(c => selector(c).Equals(self.Min(selector))));
		}

		/// <summary>
		/// 最も大きい値を持つ要素を取得する
		/// ※Maxと違い、先頭の要素のみ返す
		/// </summary>
		public static TSource FindMax<TSource, TResult>(this IEnumerable<TSource> self, Func<TSource, TResult> selector)
		{
			return (self.First(c => selector(c).Equals(self.Max(selector))));
		}
	}
}
