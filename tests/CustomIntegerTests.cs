/*
 * Pins down CustomInteger, a big-integer value made from strings, ints and BigInteger: arithmetic
 * with ints and floats, null-safe comparison, Min, Max, Pow and Rate, unit-shortened text, packing
 * into an int rank, and string round trips.
 */
using System.Numerics;
using LansaNo.App;
using Xunit;

namespace Tests
{
	public class CustomIntegerTests
	{
		static CustomInteger CI(string s) => new CustomInteger(s);

		[Fact]
		public void ArithmeticWithCustomIntegerIntAndFloat()
		{
			CustomInteger a = 12;
			Assert.Equal(CI("17"), a + 5);
			Assert.Equal(CI("-3"), a - 15);
			Assert.Equal(CI("144"), a * a);
			Assert.Equal(CI("36"), a * 3);
			// Division truncates: 12 / 3 is 4 and 12 / 5 gives 2, not 2.4.
			Assert.Equal(CI("4"), a / 3);
			Assert.Equal(CI("2"), a / CI("5"));
			Assert.Equal(CI("-12"), -a);
			// Float operands still give an integer result: 10 * 0.7 gives 7, 100 / 2.5 gives 40,
			// and the 22-digit case expects the exact half.
			Assert.Equal(CI("6"), a * 0.5f);
			Assert.Equal(CI("7"), CI("10") * 0.7f);
			Assert.Equal(CI("40"), CI("100") / 2.5f);
			Assert.Equal(CI("500000000000000000000"), CI("1000000000000000000000") * 0.5f);
			Assert.Equal(7, (int)CI("7"));
		}

		[Fact]
		public void ComparesByValueAndIsNullSafe()
		{
			CustomInteger a = 5, b = 5, nothing = null;
			Assert.True(a == b);
			Assert.True(a.Equals(b));
			Assert.Equal(a.GetHashCode(), b.GetHashCode());
			Assert.True(a != 6);
			Assert.True(a < 6 && a <= 5 && a > 4 && a >= 5);
			Assert.True(nothing == null);
			Assert.False(a == null);
			Assert.True(a != null);
		}

		[Fact]
		public void MinMaxPowRate()
		{
			Assert.Equal(CI("9"), CustomInteger.Max(3, 9));
			Assert.Equal(CI("3"), CustomInteger.Min(3, 9));
			Assert.Equal(CI("1024"), CustomInteger.Pow(2, 10));
			Assert.Equal(CI("100000000000000000000"), CustomInteger.Pow((BigInteger)10UL, 20));
			Assert.Equal(0.25f, CustomInteger.Rate(25, 100), 4);
			// Rate divides as a float, 25 / 100 = 0.25, and gives 0 instead of failing when the
			// divisor is 0.
			Assert.Equal(0f, CustomInteger.Rate(25, 0));
		}

		[Theory]
		[InlineData("0", "0")]
		[InlineData("999", "999")]
		[InlineData("1000", "1K")]
		[InlineData("1234", "1.23K")]
		[InlineData("45600000", "45.6M")]
		[InlineData("789000000000", "789B")]
		[InlineData("1000000000000", "1T")]
		[InlineData("1000000000000000", "1aa")]
		[InlineData("25000000000000000000", "25ab")]
		[InlineData("-1500", "-1.5K")]
		public void ToUnitShortensWithUnit(string value, string text)
		{
			// Each three-digit step moves to the next unit K, M, B, T, then to two-letter units
			// starting at aa; up to three significant digits stay, with trailing zeros dropped, as
			// 1234 becomes 1.23K and 45600000 becomes 45.6M.
			Assert.Equal(text, CI(value).ToUnit());
		}

		[Fact]
		public void ToUnitOptions()
		{
			// The first flag drops the decimals (12345 gives 12K); the second is expected to add a
			// leading minus to this positive value.
			Assert.Equal("12K", CI("12345").ToUnit(true));
			Assert.Equal("-12.3K", CI("12345").ToUnit(false, true));
			Assert.Equal("12K", CI("12345").ToAtk(true));
		}

		[Fact]
		public void RankPacksIntoIntAndBack()
		{
			// Up to 9999999 the rank is the value itself; larger values keep only their top seven
			// digits together with their size, so FromRank restores those digits with the rest
			// zeroed, and ranks keep the order of the values.
			Assert.Equal(9999999, CI("9999999").ToRank());
			Assert.Equal(CI("9999999"), CustomInteger.FromRank(9999999));
			// 上位7桁が戻る
			Assert.Equal(CI("12345670000000000000"), CustomInteger.FromRank(CI("12345678901234567890").ToRank()));
			// 大小関係を保つ
			var values = new[] { "0", "9999999", "10000000", "10000010", "99999999999", "100000000000", "1" + new string('0', 200) };
			// Each neighbouring pair must rank strictly in order, across the 9999999 to 10000000
			// boundary and up to a 201-digit value.
			for (var i = 1; i < values.Length; i++)
				Assert.True(CI(values[i - 1]).ToRank() < CI(values[i]).ToRank(), values[i]);
		}

		[Fact]
		public void ToStringRoundTrips()
		{
			foreach (var s in new[] { "0", "-42", "123456789012345678901234567890" })
			{
				Assert.Equal(s, CI(s).ToString());
				Assert.Equal(CI(s), new CustomInteger(CI(s).ToString()));
			}
			Assert.Equal("0", new CustomInteger().ToString());
		}
	}
}
