/*
 * Keeps one application data object on disk as an encrypted file, game.bin, guarded by a SHA-256
 * hash stored in system.bin. Awake makes sure a system file exists, copying it from Android
 * internal storage or writing a fresh save, and then loads. Save turns _AppData into JSON, wraps
 * it with BinaryFormatter, encrypts it with AES, writes it and records its hash. Load compares
 * that hash before decrypting and passes the JSON to LoadJson. Derived classes supply the key, IV,
 * data object and completion hooks.
 */
using LitJson;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Utility;

namespace LansaNo.Core
{
	/// <summary>
	/// セーブ
	/// </summary>
	abstract public class SaveSystem : Singleton<SaveSystem>
	{
		//============================================================
		// 定数
		//============================================================
		/// <summary>システムセーブファイル</summary>
		const string c_SystemFile = "system.bin";
		/// <summary>ゲームセーブファイル</summary>
		const string c_GameFile = "game.bin";


		//============================================================
		// 変数
		//============================================================
		/// <summary>暗号 AES 初期化ベクター</summary>
		protected abstract string AesIV
		{
			// Its UTF-8 bytes become the IV, so it must encode to exactly 16 bytes or assigning
			// cipher.IV throws.
			get;
		}
		/// <summary>暗号 AES キー</summary>
		protected abstract string AesKey
		{
			// Its UTF-8 bytes become the key, so their length must be 16, 24 or 32 bytes.
			get;
		}
		/// <summary>保存データを外で指定する</summary>
		public bool IsIgnoreSave { get; set; }

		/// <summary>システムデータ</summary>
		SystemData _System = new SystemData();
		/// <summary>外からは参照できない</summary>
		virtual protected SaveDataBase _AppData { get; set; }


		//============================================================
		// 関数
		//============================================================
		/// <summary>生成</summary>
		virtual protected void Awake()
		{
			if( this != Instance )
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);

			// システムファイルがない場合はのセーブ
			CheckExistFile(c_SystemFile, Save);
			// セーブデータを読み込む
			Load();
		}
		/// <summary>外部ストレージに保存データが無い時は内部ストレージからコピーする</summary>
		void CheckExistFile(string path, UnityAction act)
		{
			// Only a missing external copy matters. The internal-storage copy is used if present;
			// otherwise act runs, which Awake passes as Save so both files are written fresh.
			if (!File.Exists(Utility.Utility.GetPath(path)))
			{
				string pass = GetInternalPath() + "/" + path;
				if (File.Exists(pass))
				{
					File.Copy(pass, Utility.Utility.GetPath(path));
				}
				else
				{
					act();
				}
			}
		}
		/// <summary>セーブ</summary>
		public void Save()
		{
			// When set, nothing is written and CompletedSave is not called.
			if( IsIgnoreSave )
			{
				return;
			}
			//============================================================
			// ゲームセーブ
			//============================================================
			string saveString = JsonMapper.ToJson(_AppData);

			using( var stream = new MemoryStream() )
			{
				// シリアライズしてバイナリ化
				new BinaryFormatter().Serialize(stream, saveString);
				stream.Position = 0;

				// 暗号化
				byte[] encrypted = EnCrypt(stream.GetBuffer());

				// Create truncates an older game.bin, and read access is needed because GetHash
				// reads the same stream back.
				using (FileStream file = new FileStream(Utility.Utility.GetPath(c_GameFile), FileMode.Create, FileAccess.ReadWrite))
				{
					file.Write(encrypted, 0, encrypted.Length);
					file.Position = 0;

					// On a run's first save the system file is read so Version comes from disk;
					// HashCode is overwritten right after.
					if( _System.IsLoaded == false )
					{
						LoadSystemData();
					}
					// The hash covers the encrypted bytes, so Load rejects a game.bin whose bytes
					// differ from this write.
					_System.HashCode = GetHash(file);
				}
			}

			//============================================================
			// システムセーブ
			//============================================================
			using( BinaryWriter w = new BinaryWriter(new FileStream(Utility.Utility.GetPath(c_SystemFile), FileMode.Create, FileAccess.Write)) )
			{
				_System.Save(w);
				_System.IsLoaded = true;
			}
			CompletedSave();
		}

		/// <summary>システムセーブをロードする</summary>
		void LoadSystemData()
		{
			// A missing or truncated system file is ignored, leaving _System as it was; Load then
			// fails the hash check if HashCode is still empty.
			try
			{
				using( BinaryReader r = new BinaryReader(new FileStream(Utility.Utility.GetPath(c_SystemFile), FileMode.Open, FileAccess.Read)) )
				{
					_System.Load(r);
				}
			}
			catch { }
		}
		/// <summary>ロード</summary>
		void Load()
		{
			LoadSystemData();

			try
			{
				// A missing game.bin throws FileNotFoundException, which the catch ignores without
				// saving.
				using( var file = new FileStream(Utility.Utility.GetPath(c_GameFile), FileMode.Open, FileAccess.Read) )
				{

					string hash = GetHash(file);
					// An empty or different hash sends control to the catch through the retry
					// message, where Save overwrites both files with the current _AppData.
					if( string.IsNullOrEmpty(_System.HashCode) || _System.HashCode != hash )
					{
						Debug.LogError("ファイル破損");
						throw new Exception("retry");
					}

					byte[] buffer = new byte[file.Length];
					file.Read(buffer, 0, buffer.Length);
					file.Position = 0;

					// 暗号化されているデータのため、まず復号化を行います。
					byte[] decrypted = Decrypt(buffer);

					// 復号化されたデータはByteなので、それを文字列化してJSON形式の文字列に戻す。
					// Json文字列からデータを戻します。
					using( MemoryStream stream = new MemoryStream(decrypted) )
					{
						LoadJson((string)new BinaryFormatter { Binder = new DenyTypeBinder() }.Deserialize(stream));
					}
				}
			}
			catch( Exception e )
			{
				// Only the hash mismatch leads to a save; decryption or deserialization errors
				// leave the data as it was, and CompletedLoad runs either way.
				if( e.Message.Equals("retry") )
				{
					Save();
				}
			}
			CompletedLoad();
		}

		/// <summary>暗号化</summary>
		byte[] EnCrypt(byte[] org)
		{
			// AES-128 in CBC mode with PKCS7 padding, which always adds 1 to 16 bytes: 100 input
			// bytes give 112, and 96 also give 112.
			var cipher = new RijndaelManaged();
			cipher.BlockSize = 128;
			cipher.KeySize = 128;
			cipher.Padding = PaddingMode.PKCS7;
			cipher.Mode = CipherMode.CBC;
			cipher.Key = Encoding.UTF8.GetBytes(AesKey);
			cipher.IV = Encoding.UTF8.GetBytes(AesIV);

			byte[] encrypted = null;
			using( var stream = new MemoryStream() )
			{
				using( var cryptoStream = new CryptoStream(stream, cipher.CreateEncryptor(), CryptoStreamMode.Write) )
				{
					cryptoStream.Write(org, 0, org.Length);
					cryptoStream.FlushFinalBlock();
					encrypted = stream.ToArray();
				}
			}
			return encrypted;
		}
		/// <summary>復号化</summary>
		byte[] Decrypt(byte[] org)
		{
			// Must match EnCrypt's settings, key and IV exactly, or the padding check usually
			// throws.
			var cipher = new RijndaelManaged();
			cipher.BlockSize = 128;
			cipher.KeySize = 128;
			cipher.Padding = PaddingMode.PKCS7;
			cipher.Mode = CipherMode.CBC;
			cipher.Key = Encoding.UTF8.GetBytes(AesKey);
			cipher.IV = Encoding.UTF8.GetBytes(AesIV);

			byte[] decrypted = new byte[org.Length];

			using( var stream = new MemoryStream(org) )
			{
				using( var cryptoStream = new CryptoStream(stream, cipher.CreateDecryptor(), CryptoStreamMode.Read) )
				{
					cryptoStream.Read(decrypted, 0, decrypted.Length);
				}
			}
			return decrypted;
		}
		/// <summary>セーブデータのハッシュ値を計算する</summary>
		static string GetHash(FileStream file)
		{
			file.Position = 0;
			byte[] hash = SHA256.Create().ComputeHash(file);

			var sb = new StringBuilder();
			foreach( var val in hash )
			{
				// Two lowercase hex digits per byte turn the 32-byte digest into 64 characters;
				// byte 10 becomes 0a.
				sb.Append(val.ToString("x2"));
			}

			file.Position = 0;
			return sb.ToString();
		}

		/// <summary>内部ストレージのパスを取得する</summary>
		string GetInternalPath()
		{
			// Asks the current Android activity for its files directory through JNI, disposing
			// each Java object afterwards.
			using( var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
			using( var currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity") )
			using( var fileObj = currentActivity.Call<AndroidJavaObject>("getFilesDir") )
			return fileObj.Call<string>("getCanonicalPath");
		}


		//============================================================
		// 外部クラス
		//============================================================
		/// <summary>システムデータ</summary>
		[Serializable]
		public class SystemData
		{
			/// <summary>バージョンチェック</summary>
			const int VersionCode = 1;

			/// <summary>今回ロードしたか</summary>
			public bool IsLoaded { get; set; }

			/// <summary>ハッシュ値</summary>
			public string HashCode;
			/// <summary>データバージョン</summary>
			public int Version = 1;


			/// <summary>
			/// 保存
			/// </summary>
			public void Save(BinaryWriter w)
			{
				// Layout is a random int, the version, two random ints, the length-prefixed hash
				// and two random ints, and Load reads them in the same order. HashCode must be
				// non-null, since BinaryWriter rejects a null string.
				w.Write(Utility.Utility.GetRandom(int.MaxValue));
				w.Write(VersionCode);
				w.Write(Utility.Utility.GetRandom(int.MaxValue));
				w.Write(Utility.Utility.GetRandom(int.MaxValue));
				w.Write(HashCode);
				w.Write(Utility.Utility.GetRandom(int.MaxValue));
				w.Write(Utility.Utility.GetRandom(int.MaxValue));
			}
			/// <summary>
			/// ロード
			/// </summary>
			public void Load(BinaryReader r)
			{
				r.ReadInt32();
				Version  = r.ReadInt32();
				r.ReadInt32();
				r.ReadInt32();
				HashCode = r.ReadString();
				r.ReadInt32();
				r.ReadInt32();
			}
		}


		/// <summary>セーブ用データ</summary>
		[Serializable]
		public class SaveDataBase
		{
		}


		/// <summary>文字列以外の型の復元を許可しない</summary>
		sealed class DenyTypeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Every type lookup throws, so only payloads that need none, like the plain string
				// Save writes, deserialize.
				throw new SerializationException(typeName);
			}
		}


		//============================================================
		// 派生クラスで実装
		//============================================================
		abstract protected void LoadJson(string json);
		abstract protected void CompletedSave();
		abstract protected void CompletedLoad();
	}
}
