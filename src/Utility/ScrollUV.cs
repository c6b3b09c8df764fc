/*
 * Scrolls the main texture of this MeshRenderer's material each frame by speed times frame time,
 * wrapping the offset into 0..1. Reading renderer.material gives this renderer its own material
 * copy, so other objects sharing the material do not scroll.
 */
using UnityEngine;

namespace LansaNo.Utility
{
/// <summary>
/// Uvスクロールアニメーションクラス.
/// </summary>
public class ScrollUV : MonoBehaviour
{
	//===========================
	// 定数
	//===========================

	const string MaterialName = "_MainTex";

	//===========================
	// 変数
	//===========================

	/// <summary>マテリアル.</summary>
	private Material _Mat;

	/// <summary>スクロールスピード.</summary>
	[SerializeField]
	private Vector2 _Speed = Vector2.zero;

	private bool _IsActive = true;

	//===========================
	// メソッド
	//===========================

	void Awake ()
	{
		// マテリアルを取得.
		_Mat = GetComponent<MeshRenderer>().material;
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (_IsActive)
		{
			Vector2 offset = _Mat.GetTextureOffset(MaterialName);

			// Repeat keeps the offset from growing without bound: an offset of 0.95 plus 0.5 * 0.2
			// gives 1.05, which wraps to 0.05.
			offset.x = Mathf.Repeat((offset.x + Time.deltaTime * _Speed.x), 1.0f); 
			offset.y = Mathf.Repeat((offset.y + Time.deltaTime * _Speed.y), 1.0f); 

			_Mat.SetTextureOffset(MaterialName, offset);
		}
	}
}
}
