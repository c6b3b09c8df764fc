/*
 * Plays background music and sound effects from pools of AudioSources built in Awake from
 * inspector lists; a sound's id is its index in _PoolBgm or _PoolSe. Music alternates between the
 * two slots of _BgmData so a new track fades in while the old one fades out. PlayBgm and StopBgm
 * only set fade state, and UpdateBgm turns it into volume each frame. SetSoundSetting works as a
 * mute, zeroing the music multiplier and making sound-effect play and stop calls return at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.Core
{
	/// <summary>
	/// サウンド
	/// </summary>
	abstract public class SoundSystem : Singleton<SoundSystem>
	{
		//============================================================
		// 定数
		//============================================================
		const int InvalidId = -1;

		/// <summary>フェード時間</summary>
		public const float FadeSec = 0.5f;


		//============================================================
		// サブクラス
		//============================================================
		/// <summary>プール</summary>
		[System.Serializable]
		class SoundPool
		{
			/// <summary>音源</summary>
			public AudioClip Clip;
			/// <summary>同時に鳴らす数</summary>
			public int Num = 1;
		}

		/// <summary>ボリュームフェード</summary>
		enum VolumeFade
		{
			None,
			In,
			Out,
		}

		/// <summary>BGMデータ</summary>
		class BgmData
		{
			/// <summary>フェードタイマー</summary>
			public float FadeTimer { get; set; }
			/// <summary>フェードタイマー最大</summary>
			public float FadeTimerMax { get; set; }
			/// <summary>ボリュームフェード</summary>
			public VolumeFade VolFade { get; set; }
			/// <summary>カーブタイマー</summary>
			public float CurveTimer { get; set; }
			/// <summary>AudioSource</summary>
			public AudioSource Source { get; set; }
		}


		//============================================================
		// インスペクタ
		//============================================================
#pragma warning disable 0649
		/// <summary>
		/// フェードのカーブ
		/// time  : 0( 無音 ) 〜 1 ( 最大音量 )
		/// value : 0( 無音 ) 〜 1 ( 最大音量 )
		/// </summary>
		[SerializeField]
		AnimationCurve _BgmCurve;
		/// <summary>BGMプール</summary>
		[SerializeField]
		SoundPool[] _PoolBgm;
		/// <summary>SEプール</summary>
		[SerializeField]
		SoundPool[] _PoolSe;
#pragma warning restore 0649


		//============================================================
		// 変数
		//============================================================
		/// <summary>BGM AudioSource 2つ1セットで切り替えながら再生する</summary>
		List<List<AudioSource>> _Bgm = new List<List<AudioSource>>();
		/// <summary>SE AudioSource</summary>
		List<List<AudioSource>> _Se = new List<List<AudioSource>>();
		/// <summary>BGM 現在再生に使っているデータの番号</summary>
		int _CurrentBgmIndex = 0;
		/// <summary>BGM フェード</summary>
		BgmData[] _BgmData = new BgmData[2];

		/// <summary>
		/// Holds the id of the requested track, or -1. Only StopBgm without an index clears it, not
		/// a fade-out during a switch.
		/// </summary>
		int _PlayingBgmId = InvalidId;
		public int PlayingBgm { get { return _PlayingBgmId; } }

		/// <summary>BGMの基本の音量 複数のBGMは同じ値で再生する</summary>
		float _DefaultBgmVolume = 1.0f;


		bool _IsDisable;
		/// <summary>
		/// Multiplier on every music volume set in UpdateBgm: 0 when disabled, 1 otherwise.
		/// </summary>
		float _BgmConfigVolume;


		//============================================================
		// 関数
		//============================================================
		/// <summary>生成</summary>
		void Awake()
		{
			if( this != Instance )
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);

			for( int i=0;i<_BgmData.Length;++i )
			{
				_BgmData[i] = new BgmData();
			}

			// BGMプール
			var bgmObj = new GameObject("Bgm");
			bgmObj.transform.SetParent(transform);
			foreach( var pool in _PoolBgm )
			{
				var list = new List<AudioSource>();
				// Each entry gets Num looping sources on one child object, each with its own
				// instantiated copy of the clip.
				for( int i=0;i<pool.Num;++i )
				{
					var source = bgmObj.AddComponent<AudioSource>();
					source.clip = Instantiate(pool.Clip);
					source.playOnAwake = false;
					source.loop = true;
					list.Add(source);
				}
				_Bgm.Add(list);
			}
			// SEプール
			var seObj = new GameObject("Se");
			seObj.transform.SetParent(transform);
			foreach( var pool in _PoolSe )
			{
				var list = new List<AudioSource>();
				// Num is how many copies of an effect can overlap: with 3, a fourth PlaySe while
				// all three play returns -1.
				for( int i=0;i<pool.Num;++i )
				{
					var source = seObj.AddComponent<AudioSource>();
					source.clip = Instantiate(pool.Clip);
					source.playOnAwake = false;
					list.Add(source);
				}
				_Se.Add(list);
			}

			// サウンド設定
			SetSoundSetting(false);
		}
		void Start()
		{
		}
		void Update()
		{
			// BGM
			UpdateBgm();
			// SE
			UpdateSe();
		}

		/// <summary>サウンド設定を更新する</summary>
		public void SetSoundSetting(bool disable)
		{
			_IsDisable = disable;
			_BgmConfigVolume = (_IsDisable) ? 0.0f : 1.0f;
		}

		/// <summary>BGMを再生する</summary>
		protected void PlayBgm(int bgm, float time = 1.0f)
		{
			// -1 is ignored, and requesting the track already requested does nothing, so repeated
			// calls don't restart it.
			if( bgm == InvalidId )
			{
				return;
			}
			// 再生中なら何もしない
			if( _PlayingBgmId == bgm )
			{
				return;
			}

			//============================================================
			// BGM 入れ替え処理中
			//============================================================
			var current = _BgmData[_CurrentBgmIndex];
			// The outgoing slot fades out over the same time the new one fades in; passing its
			// index keeps _PlayingBgmId set.
			if( current.Source != null && current.Source.isPlaying != false )
			{
				StopBgm(_CurrentBgmIndex, time);
			}
			// 再生する方のsource
			_CurrentBgmIndex = (int)Mathf.Repeat(_CurrentBgmIndex + 1, _BgmData.Length);
			var bgmData = _BgmData[_CurrentBgmIndex];

			// The slot being reused may still be fading out from the switch before, so it is
			// stopped at once.
			if( bgmData.Source != null && bgmData.Source.isPlaying != false )
			{
				// ループ再生でedit側で止めている場合これで対応する
				bgmData.Source.Stop();
			}

			// BGM再生指定
			_PlayingBgmId = bgm;

			var source = _Bgm[bgm][0];
			bgmData.Source = source;
			source.Play();

			// With time > 0 playback starts silent and UpdateBgm raises it; otherwise full volume
			// applies at once with no fade.
			if( time > 0.0f )
			{
				source.volume = 0.0f;
				bgmData.CurveTimer = 0.0f;
				bgmData.VolFade = VolumeFade.In;
				bgmData.FadeTimer = 0.0f;
				bgmData.FadeTimerMax = time;
			}
			else
			{
				source.volume = _DefaultBgmVolume * _BgmConfigVolume;
				bgmData.VolFade = VolumeFade.None;
			}
		}
		/// <summary>BGM停止</summary>
		protected void StopBgm(int index = -1, float time = 1.0f)
		{
			// Without an index the current slot is stopped and _PlayingBgmId cleared, so the same
			// id can be played again.
			if( index < 0 )
			{
				// indexを指定しない場合は強制的に止める
				_PlayingBgmId = InvalidId;

				index = _CurrentBgmIndex;
			}

			var bgmData = _BgmData[index];
			// A fade stops the source only when UpdateBgm reaches FadeTimerMax; time <= 0 stops it
			// now and needs the slot's Source set.
			if( time > 0.0f )
			{
				bgmData.CurveTimer = 0.0f;
				bgmData.VolFade = VolumeFade.Out;
				bgmData.FadeTimer = 0.0f;
				bgmData.FadeTimerMax = time;
			}
			else
			{
				// すぐに止める
				bgmData.Source.Stop();
			}
		}
		/// <summary>一時停止</summary>
		public void PauseBgm()
		{
			if( _PlayingBgmId == InvalidId )
			{
				return;
			}
			// Only the current slot pauses; a track still fading out in the other slot keeps
			// playing.
			_BgmData[_CurrentBgmIndex].Source.Pause();
		}
		/// <summary>再開</summary>
		public void ResumeBgm()
		{
			if( _PlayingBgmId == InvalidId )
			{
				return;
			}
			_BgmData[_CurrentBgmIndex].Source.UnPause();
		}


		/// <summary>SEを再生する</summary>
		public int PlaySe(int type)
		{
			if( _IsDisable )
			{
				return -1;
			}

			if( type == InvalidId )
			{
				return -1;
			}
			try
			{
				// An out-of-range type is caught and yields -1. The first idle source plays and
				// its index is returned: with 0 and 1 busy, source 2 plays, and 2 is what StopSe
				// and IsPlayingSe take.
				var se = _Se[type];
				int id = 0;
				foreach( var source in se )
				{
					if( source.isPlaying == false )
					{
						source.Play();
						return id;
					}
					++id;
				}
			}
			catch
			{
			}
			return -1;
		}
		/// <summary>SEを停止する</summary>
		protected void StopSe(int type, int index)
		{
			if( _IsDisable )
			{
				return;
			}

			if( type == InvalidId )
			{
				return;
			}
			if( index < 0 )
			{
				return;
			}
			try
			{
				_Se[type][index].Stop();
			}
			catch
			{
			}
		}

		/// <summary>プレイ中かどうか</summary>
		protected bool IsPlayingSe(int type, int index)
		{
			// Unlike StopSe this ignores _IsDisable, and any invalid index gives false.
			if( index < 0 )
			{
				return false;
			}
			try
			{
				return _Se[type][index].isPlaying;
			}
			catch
			{
			}
			return false;
		}


		virtual protected void UpdateBgm()
		{
			foreach( var data in _BgmData )
			{
				if( data.Source == null )
				{
					continue;
				}
				float volume = 0.0f;
				switch( data.VolFade )
				{
				// 時間を掛けて上げていく
				case VolumeFade.In:
					// Time.deltaTime drives the fade, so it follows Time.timeScale; with
					// FadeTimerMax 2, after 0.5 s the curve is read at 0.25.
					data.FadeTimer += Time.deltaTime;
					if( data.FadeTimer >= data.FadeTimerMax )
					{
						data.FadeTimer = data.FadeTimerMax;
						data.VolFade = VolumeFade.None;
					}
					var va = _BgmCurve.Evaluate(data.FadeTimer / data.FadeTimerMax);
					volume = va * _DefaultBgmVolume;
					break;

				// 時間を掛けて下げてAudioSourceを止める
				case VolumeFade.Out:
					// Fade-out reads the curve backwards, from 1 down to 0, and stops the source
					// on the frame the timer reaches its maximum.
					data.FadeTimer += Time.deltaTime;
					if( data.FadeTimer >= data.FadeTimerMax )
					{
						data.FadeTimer = data.FadeTimerMax;
						data.VolFade = VolumeFade.None;
						// 止める
						data.Source.Stop();
					}
					var vo = _BgmCurve.Evaluate(1.0f - (data.FadeTimer / data.FadeTimerMax));
					volume = vo * _DefaultBgmVolume;
					break;

				// ボリューム調整なし
				case VolumeFade.None:
					if( data.Source.isPlaying )
					{
						volume = _DefaultBgmVolume;
					}
					break;
				}
				// BGM音量
				data.Source.volume = volume * _BgmConfigVolume;
			}
		}

		virtual protected void UpdateSe()
		{
		}
	}
}
