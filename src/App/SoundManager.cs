using LansaNo.Core;

namespace LansaNo.App
{
	/// <summary>
	/// サウンドマネージャ
	/// </summary>
	public class SoundManager : SoundSystem
	{
		/// <summary>BGM (None 以外は BGM プールの番号 + 1)</summary>
		public enum Bgm
		{
			None,
			Menu,
			FirstHalf,
			LatterHalf,
			Boss1,
			Boss2,
			Game3,
			Game4,
		}

		/// <summary>SE (SE プールの番号 UIBase は 0:決定 1:閉じる・キャンセル を直接鳴らす)</summary>
		public enum Se
		{
			Decide,
			Cancel,
			EnemyDie,
			GachaPush,
			GachaResult,
		}

		/// <summary>インスタンスプロパティ</summary>
		public static SoundManager Instance { get { return (SoundManager)Singleton<SoundSystem>.Instance; } }

		/// <summary>BGMを再生する (time 秒でクロスフェード)</summary>
		public void PlayBgm(Bgm bgm, float time)
		{
			// Enum values sit one above the pool index, so Menu plays track 0 and None passes -1.
			PlayBgm((int)bgm - 1, time);
		}

		/// <summary>BGMを止める (None は再生中のBGM)</summary>
		public void StopBgm(Bgm bgm, float time)
		{
			// Stops only when the named BGM is the one playing; None always stops.
			if (bgm == Bgm.None || (int)bgm - 1 == PlayingBgm)
			{
				StopBgm(-1, time);
			}
		}

		/// <summary>SEを再生する</summary>
		public int PlaySe(Se se)
		{
			return PlaySe((int)se);
		}
	}
}
