/*
 * Keeps the splash alive across scene loads. When the active scene's build index differs from the
 * one recorded in Awake, it fades the splash RectTransform out over the fade time and then
 * destroys the whole object.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LansaNo.Utility
{
/// <summary>
/// スプラッシュ管理.
/// </summary>
public class Splash : MonoBehaviour 
{
	//===========================================
	// 変数
	//===========================================
	
	/// <summary>スプラッシュ.</summary>
	[SerializeField]
	private RectTransform _Splash;

	/// <summary>ビルドインデックス番号.</summary>
	private int _BuildIndex;

	/// <summary>フェードアウト秒数.</summary>
	[SerializeField]
	private float _FadeSec = 0.5f;

	void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		_BuildIndex = SceneManager.GetActiveScene().buildIndex;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update () 
	{
		if (_BuildIndex != SceneManager.GetActiveScene().buildIndex)
		{
			// Storing the new index right away makes the fade start only once, not on every frame
			// until the object is destroyed.
			_BuildIndex = SceneManager.GetActiveScene().buildIndex;
			LeanTween.alpha(_Splash, 0f, _FadeSec).setOnComplete(() =>
			{
				UnityEngine.Object.Destroy(gameObject);
			});
		}
	}
}
}
