/*
 * Tests SoundManager's background-music crossfades, sound-effect slots and mute setting on a
 * manager whose fields are set by name inside Host.Load. The BGM and SE AudioSource arrays are
 * read from its Bgm and Se children and indexed by slot in the checks.
 */
using System;
using System.Reflection;
using LansaNo.App;
using LansaNo.Core;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// SoundManager の Bgm/Se と SoundSystem のプール
	public class SoundManagerTests
	{
		SoundManager _Sound;
		AudioSource[] _Bgm, _Se;

		/// SoundSystem のプール (private な SoundPool の配列)
		static Array Pools(int num)
		{
			// SoundPool is a non-public nested type of SoundSystem, so the array is built by
			// reflection, and each element gets a new AudioClip in its public Clip field.
			var type = typeof(SoundSystem).GetNestedType("SoundPool", BindingFlags.NonPublic);
			var pools = Array.CreateInstance(type, num);
			for (var i = 0; i < num; i++)
			{
				var pool = Activator.CreateInstance(type);
				type.GetField("Clip").SetValue(pool, new AudioClip());
				pools.SetValue(pool, i);
			}
			return pools;
		}

		public SoundManagerTests()
		{
			Host.Reset();
			Host.Load(() =>
			{
				_Sound = new GameObject("SoundManager").AddComponent<SoundManager>();
				// A straight curve from (0,0) to (1,1), so the fade volume follows the elapsed
				// fraction; seven BGM pools and five SE pools are set with it.
				MainScene.Set(_Sound, "_BgmCurve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));
				MainScene.Set(_Sound, "_PoolBgm", Pools(7));
				MainScene.Set(_Sound, "_PoolSe", Pools(5));
			});
			_Bgm = _Sound.transform.Find("Bgm").GetComponents<AudioSource>();
			_Se = _Sound.transform.Find("Se").GetComponents<AudioSource>();
		}

		[Fact]
		public void PlayBgmCrossfadesOverTheFadeTime()
		{
			Assert.Same(_Sound, SoundManager.Instance);
			_Sound.PlayBgm(SoundManager.Bgm.Menu, 1f);
			Host.Seconds(1.1f);
			Assert.Equal(1f, _Bgm[0].volume, 3);

			_Sound.PlayBgm(SoundManager.Bgm.FirstHalf, 2f);
			Host.Seconds(1f);
			// One second into a 2-second crossfade, the old and new tracks are both expected near
			// volume 0.5.
			Assert.InRange(_Bgm[0].volume, 0.45f, 0.55f);
			Assert.InRange(_Bgm[1].volume, 0.45f, 0.55f);

			Host.Seconds(1.1f);
			Assert.False(_Bgm[0].isPlaying);
			Assert.Equal(1f, _Bgm[1].volume, 3);
			// PlayingBgm is expected to be the enum value minus one while a track plays, and -1
			// once stopped.
			Assert.Equal((int)SoundManager.Bgm.FirstHalf - 1, _Sound.PlayingBgm);

			_Sound.StopBgm(SoundManager.Bgm.None, 0.5f);
			Host.Seconds(0.6f);
			Assert.False(_Bgm[1].isPlaying);
			Assert.Equal(-1, _Sound.PlayingBgm);
		}

		[Fact]
		public void BgmWithNoFadeOnASlotStillFadingOutKeepsPlaying()
		{
			_Sound.PlayBgm(SoundManager.Bgm.Menu, 1f);
			Host.Seconds(1.1f);
			_Sound.PlayBgm(SoundManager.Bgm.FirstHalf, 1f);
			Host.Seconds(0.3f);
			// A zero fade on LatterHalf while slot 0 is still fading out is expected to start slot
			// 2 at full volume, while slot 0 ends its fade and stops.
			_Sound.PlayBgm(SoundManager.Bgm.LatterHalf, 0f);
			Host.Seconds(1.1f);
			Assert.False(_Bgm[0].isPlaying);
			Assert.True(_Bgm[2].isPlaying);
			Assert.Equal(1f, _Bgm[2].volume);
		}

		[Fact]
		public void SeSlotsAndTheSoundSetting()
		{
			// UIBase は 0:決定 1:閉じる を直接鳴らす
			Assert.Equal((0, 1), ((int)SoundManager.Se.Decide, (int)SoundManager.Se.Cancel));
			// PlaySe is expected to return 0 when the effect plays and -1 when muted; the effect
			// plays on the SE source at its enum index.
			Assert.Equal(0, _Sound.PlaySe(SoundManager.Se.EnemyDie));
			Assert.True(_Se[(int)SoundManager.Se.EnemyDie].isPlaying);

			_Sound.PlayBgm(SoundManager.Bgm.Menu, 0f);
			Host.Frame();
			Assert.Equal(1f, _Bgm[0].volume);

			// true で無効 (消音)
			_Sound.SetSoundSetting(true);
			// One frame after each switch the BGM volume is expected to be 0, and then back to 1.
			Host.Frame();
			Assert.Equal(0f, _Bgm[0].volume);
			Assert.Equal(-1, _Sound.PlaySe(SoundManager.Se.Decide));

			_Sound.SetSoundSetting(false);
			Host.Frame();
			Assert.Equal(1f, _Bgm[0].volume);
		}
	}
}
