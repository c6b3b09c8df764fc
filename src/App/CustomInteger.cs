/*
 * Wraps an immutable BigInteger and adds arithmetic, comparisons and display helpers. Multiplying
 * or dividing by a float goes through the fixed-point Scale, so fractions keep six decimal places.
 * ToUnit shrinks a value to its leading three-digit group plus a unit, with letter pairs past the
 * named units. ToRank and FromRank pack a value into an int that keeps its ordering for
 * leaderboards.
 */
using System;
using System.Numerics;

namespace LansaNo.App
{
	/// <summary>
	/// 上限のない整数 (スコア・コイン・ダメージ)
	/// BigIntegerを包む不変クラス 比較は値で行う
	/// </summary>
	public class CustomInteger
	{
		/// <summary>単位 (以降は aa, ab ... zz)</summary>
		static readonly string[] Units = { "", "K", "M", "B", "T" };

		/// <summary>小数を掛ける時の精度</summary>
		static readonly BigInteger Scale = 1000000;

		/// <summary>ランキング用の仮数の桁 (10^7)</summary>
		const int RankBase = 10000000;

		/// <summary>
		/// The parameterless constructor leaves this at zero.
		/// </summary>
		readonly BigInteger _Value;

		public CustomInteger() { }
		public CustomInteger(BigInteger value) { _Value = value; }
		/// <summary>
		/// BigInteger.Parse throws on non-numeric text; this constructor reverses ToString.
		/// </summary>
		public CustomInteger(string value) { _Value = BigInteger.Parse(value); }

		public static implicit operator CustomInteger(int v) { return new CustomInteger(v); }
		public static implicit operator CustomInteger(ulong v) { return new CustomInteger(v); }
		/// <summary>
		/// The BigInteger cast throws OverflowException when the value is outside the int range.
		/// </summary>
		public static explicit operator int(CustomInteger v) { return (int)v._Value; }

		/// <summary>
		/// Turns a float into fixed point; for example, 1.5f becomes 1500000.
		/// </summary>
		static BigInteger Scaled(float f) { return new BigInteger(Math.Round(f * (double)Scale)); }

		public static CustomInteger operator -(CustomInteger a) { return new CustomInteger(-a._Value); }
		public static CustomInteger operator +(CustomInteger a, CustomInteger b) { return new CustomInteger(a._Value + b._Value); }
		public static CustomInteger operator -(CustomInteger a, CustomInteger b) { return new CustomInteger(a._Value - b._Value); }
		public static CustomInteger operator *(CustomInteger a, CustomInteger b) { return new CustomInteger(a._Value * b._Value); }
		public static CustomInteger operator *(CustomInteger a, int b) { return new CustomInteger(a._Value * b); }
		/// <summary>
		/// 200 * 1.5f gives 200 * 1500000 / 1000000 = 300; the BigInteger division truncates toward
		/// zero.
		/// </summary>
		public static CustomInteger operator *(CustomInteger a, float b) { return new CustomInteger(a._Value * Scaled(b) / Scale); }
		public static CustomInteger operator /(CustomInteger a, CustomInteger b) { return new CustomInteger(a._Value / b._Value); }
		public static CustomInteger operator /(CustomInteger a, int b) { return new CustomInteger(a._Value / b); }
		/// <summary>
		/// 300 / 1.5f gives 300 * 1000000 / 1500000 = 200. A divisor small enough that Scaled
		/// rounds it to 0 throws DivideByZeroException.
		/// </summary>
		public static CustomInteger operator /(CustomInteger a, float b) { return new CustomInteger(a._Value * Scale / Scaled(b)); }

		/// <summary>
		/// The ordering operators read _Value directly and so throw on a null operand, unlike ==
		/// below.
		/// </summary>
		public static bool operator <(CustomInteger a, CustomInteger b) { return a._Value < b._Value; }
		public static bool operator >(CustomInteger a, CustomInteger b) { return a._Value > b._Value; }
		public static bool operator <=(CustomInteger a, CustomInteger b) { return a._Value <= b._Value; }
		public static bool operator >=(CustomInteger a, CustomInteger b) { return a._Value >= b._Value; }
		public static bool operator ==(CustomInteger a, CustomInteger b) { return a is null ? b is null : a.Equals(b); }
		public static bool operator !=(CustomInteger a, CustomInteger b) { return !(a == b); }
		public override bool Equals(object obj) { return obj is CustomInteger c && c._Value == _Value; }
		public override int GetHashCode() { return _Value.GetHashCode(); }

		public static CustomInteger Max(CustomInteger a, CustomInteger b) { return a >= b ? a : b; }
		public static CustomInteger Min(CustomInteger a, CustomInteger b) { return a <= b ? a : b; }
		public static CustomInteger Pow(BigInteger value, int exponent) { return new CustomInteger(BigInteger.Pow(value, exponent)); }

		/// <summary>a / b の割合</summary>
		public static float Rate(CustomInteger a, CustomInteger b)
		{
			// One over three gives 333333 / 1000000 = 0.333333; a zero divisor returns 0 rather
			// than throwing.
			return b._Value.IsZero ? 0f : (float)((double)(a._Value * Scale / b._Value) / (double)Scale);
		}

		/// <summary>保存用の文字列 (new CustomInteger(string) で戻る)</summary>
		public override string ToString() { return _Value.ToString(); }

		/// <summary>
		/// 単位付きの短い表示 (有効3桁 例: 999, 1.23K, 45.6M, 7aa)
		/// isShort: 小数を出さない isMinus: 符号を反転して出す(コスト表示)
		/// </summary>
		public string ToUnit(bool isShort = false, bool isMinus = false)
		{
			var v = isMinus ? -_Value : _Value;
			var s = BigInteger.Abs(v).ToString();
			// Counts the full thousands groups above the first digit group; for example, 1234567
			// has 7 digits and gives group 2.
			var group = (s.Length - 1) / 3;
			if (group > 0)
			{
				var len = s.Length - group * 3;
				// For 1234567: len is 1 and dec is "23", giving "1.23M". For 1000, dec is "00" and
				// trims to nothing, giving "1K".
				var dec = isShort ? "" : s.Substring(len, 3 - len).TrimEnd('0');
				s = s.Substring(0, len) + (dec.Length > 0 ? "." + dec : "") + UnitName(group);
			}
			return v.Sign < 0 ? "-" + s : s;
		}

		static string UnitName(int group)
		{
			if (group < Units.Length) return Units[group];
			group -= Units.Length;
			// The first group past the named units is "aa", then "ab", and group 26 past them is
			// "ba"; the pairs wrap after 676 groups.
			return $"{(char)('a' + group / 26 % 26)}{(char)('a' + group % 26)}";
		}

		/// <summary>攻撃力表示</summary>
		public string ToAtk(bool isShort) { return ToUnit(isShort); }

		/// <summary>
		/// ランキング用にintへ詰める (大小関係を保つ)
		/// 10^7未満はそのまま それ以上は 桁数 * 10^7 + 上位7桁
		/// </summary>
		public int ToRank()
		{
			if (_Value < RankBase) return (int)_Value;
			var s = _Value.ToString();
			// For 123456789, (9 - 7) * 10^7 + 1234567 = 21234567; longer numbers always rank
			// higher, and the result is capped at int.MaxValue.
			return (int)Math.Min(int.MaxValue, (long)(s.Length - 7) * RankBase + int.Parse(s.Substring(0, 7)));
		}

		/// <summary>ToRankの逆 (上位7桁まで戻る)</summary>
		public static CustomInteger FromRank(int rank)
		{
			if (rank < RankBase) return rank;
			// 21234567 becomes 10^2 * 1234567 = 123456700, so digits below the top seven come back
			// as zeros.
			return new CustomInteger(BigInteger.Pow(10, rank / RankBase) * (rank % RankBase));
		}
	}
}
