/*
 * Produces a PNG at one fixed path, either from a sprite rendered off-screen or from the screen
 * itself. It then posts the image to Twitter through TwitterKit or copies it aside for saving as a
 * picture. All image coroutines write to _SharePath, set in Start, so Twitter with isImage and
 * SavePicture use whichever image was written last. Each coroutine waits for the end of a frame
 * before reading pixels and reports through an optional callback.
 */
using System.IO;
using TwitterKit.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LansaNo.Ad;
using LansaNo.Utility;

namespace LansaNo.Core
{
	/// <summary>
	/// SNSやスクリーンショットのベース
	/// </summary>
	abstract public class ShareBase : MonoBehaviour
	{
		//============================================================
		// 定数
		//============================================================
		const string PathDirectory = "images";
		const string Path = "images/share.png";

		const int ShareImageW = 512;
		const int ShareImageH = 512;


		//============================================================
		// インスペクタ
		//============================================================
		[SerializeField]
		GameObject _PrefabCanvasShareRender;


		//============================================================
		// 変数
		//============================================================
		/// <summary>初期化する</summary>
		static bool _IsInit;

		/// <summary>画像パス</summary>
		protected string _SharePath;
		/// <summary>シェア完了時のアクション</summary>
		UnityAction _CallbackShareComplete;


		//============================================================
		// 関数
		//============================================================
		/// <summary>更新</summary>
		virtual protected void Start()
		{
			_SharePath = Utility.Utility.GetPath(Path);

			// _IsInit is static, so Twitter.Init runs once per process however many share
			// components start.
			if( !_IsInit )
			{
				_IsInit = true;

				TwitterKit.Unity.Twitter.Init();
			}
		}
		/// <summary>
		/// ツイッター
		/// </summary>
		protected void Twitter(string msg, bool isImage = false, UnityAction cb = null )
		{
			// Only a successful post runs this callback; a failure or cancel leaves it stored
			// until the next Twitter call replaces it.
			_CallbackShareComplete = cb;
			UnityAction ComposeTweet = () =>
			{
				// 画像がある場合は画像をつける
				string path = (isImage && _SharePath != null) ? string.Format("file://{0}", _SharePath) : null;

				// The image path is null when isImage is false or _SharePath is unset, which posts
				// text only.
				TwitterKit.Unity.Twitter.Compose(TwitterKit.Unity.Twitter.Session, path, msg, new string[0],

					tweetId =>
					{
						OnCompleteShare("TwitterKit");
					},

					error =>
					{
						Debug.Log("Tweet Failed " + error.message);
					},

					() =>
					{
						Debug.Log("Compose cancelled");
					}
					);
			};

			// セッションがあるか確認する
			if( TwitterKit.Unity.Twitter.Session != null )
			{
				ComposeTweet();
			}
			else
			{
				// Without a session the user logs in first and the tweet is composed from the
				// login callback; a login error is only logged.
				TwitterKit.Unity.Twitter.LogIn(
					session =>
					{
						ComposeTweet();
					},

					error =>
					{
						Debug.Log(error.message);
					}
					);
			}
		}

		/// <summary>
		/// シェアが行われた
		/// </summary>
		void OnCompleteShare(string activityType)
		{
			Debug.Log(string.Format("OnCompleteShare {0}", activityType));

			if( _CallbackShareComplete != null )
			{
				_CallbackShareComplete();
				_CallbackShareComplete = null;
			}
		}

		/// <summary>
		/// シェア用画像を作成する
		/// </summary>
		protected void CreateShareImage(Sprite sprite, UnityAction cb)
		{
			StartCoroutine(CreateShareImageSub(sprite, cb));
		}

		/// <summary>
		/// シェア用画像を作成する
		/// </summary>
		System.Collections.IEnumerator CreateShareImageSub(Sprite sprite, UnityAction cb)
		{
			// The prefab needs children named Camera, holding a Camera, and Item, holding an
			// Image, or these lookups fail.
			var go = Instantiate(_PrefabCanvasShareRender);
			RenderTexture renderTex = new RenderTexture(ShareImageW, ShareImageH, 24);

			var cam = go.transform.Find("Camera").GetComponent<Camera>();
			cam.targetTexture = renderTex;
			go.transform.Find("Item").GetComponent<Image>().sprite = sprite;
			cam.Render();

			// テクスチャ作成
			yield return new WaitForEndOfFrame();

			// ReadPixels reads the active render texture, so it is set here and reset to null
			// afterwards.
			RenderTexture.active = renderTex;
			Texture2D tex2D = new Texture2D(ShareImageW, ShareImageH, TextureFormat.RGBA32, false, false);
			tex2D.ReadPixels(new Rect(0, 0, ShareImageW, ShareImageH), 0, 0);
			tex2D.Apply();

			RenderTexture.active = null;
			cam.targetTexture = null;
			Destroy(go);

			// ファイルへ書き出す
			byte[] fileData = tex2D.EncodeToPNG();
			// WriteAllBytes does not create directories, so the images folder under GetPath must
			// already exist.
			File.WriteAllBytes(_SharePath, fileData);
			Destroy(tex2D);
			Destroy(renderTex);

			if( cb != null )
			{
				cb();
			}
		}

		/// <summary>
		/// スクリーンショットを作成する
		/// </summary>
		protected void CreateScreenShot(UnityAction<Sprite> cb)
		{
			StartCoroutine(CreateScreenShotSub(cb));
		}
		/// <summary>
		/// スクリーンショット作成
		/// </summary>
		System.Collections.IEnumerator CreateScreenShotSub(UnityAction<Sprite> cb)
		{
			// 描画最後のフレームまで待つ
			yield return new WaitForEndOfFrame();

			//広告は入れない
			var adH = AdUtility.ScalingHeight(170);
			// The bottom adH rows are skipped, since ReadPixels counts y from the bottom: a
			// 1080x1920 screen with adH 200 gives a 1080x1720 texture read from y 200.
			var height = Screen.height - adH;
			// テクスチャ生成して読み込む
			Texture2D tex = new Texture2D(Screen.width, height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, adH, Screen.width, height), 0, 0);
			tex.Apply();

			// ファイルへ書き出す
			byte[] fileData = tex.EncodeToPNG();
			File.WriteAllBytes(_SharePath, fileData);

			if( cb != null )
			{
				// The texture stays alive because the sprite draws from it.
				var sprite = Sprite.Create(tex, new Rect(0f, 0f, Screen.width, height), new Vector2(0.5f, 0.5f));
				cb(sprite);
			}
		}

		/// <summary>
		/// 写真に保存する
		/// </summary>
		protected void SavePicture( UnityAction cb )
		{
			StartCoroutine(SavePictureSub(cb));
		}
		System.Collections.IEnumerator SavePictureSub( UnityAction cb )
		{
			string path = Utility.Utility.GetPath("save.png") ;

			// Overwrites any earlier save.png, so later writes to share.png don't change the file
			// given to Plugins.SaveImage.
			File.Copy(_SharePath, path, true);

			// ファイル切り替わりのために必要
			yield return new WaitForEndOfFrame();

			Plugins.SaveImage(path);
			if( cb != null )
			{
				cb();
			}
		}
	}
}
