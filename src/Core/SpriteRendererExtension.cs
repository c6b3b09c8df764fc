/*
 * Extension methods that change one or more channels of a SpriteRenderer's color while keeping the
 * rest from its current color, plus one that sets the sprite of a GameObject's renderer. All color
 * methods fill a shared static Color and assign it. Color is a struct, so each assignment copies
 * it and later calls don't affect renderers already set.
 */
using UnityEngine;

namespace LansaNo.Core
{
	/// <summary>SpriteRenderer拡張メソッド</summary>
	static public class SpriteRendererExtension
	{
		/// <summary>
		/// Shared scratch value. Each call overwrites all four channels before assigning, so
		/// nothing from a previous call carries into the next.
		/// </summary>
		static Color _Cache;

		/// <summary>background Color を設定</summary>
		static public void SetColor( this SpriteRenderer sprite, float r, float g, float b)
		{
			_Cache.r = r;
			_Cache.g = g;
			_Cache.b = b;
			_Cache.a = sprite.color.a;
			sprite.color = _Cache;
		}
		/// <summary>background Color を設定</summary>
		static public void SetColor( this SpriteRenderer sprite, float r, float g, float b, float a)
		{
			_Cache.r = r;
			_Cache.g = g;
			_Cache.b = b;
			_Cache.a = a;
			sprite.color = _Cache;
		}
		/// <summary>background Color を設定</summary>
		static public void SetColorR( this SpriteRenderer sprite, float r)
		{
			_Cache.r = r;
			_Cache.g = sprite.color.g;
			_Cache.b = sprite.color.b;
			_Cache.a = sprite.color.a;
			sprite.color = _Cache;
		}
		/// <summary>background Color を設定</summary>
		static public void SetColorG( this SpriteRenderer sprite, float g)
		{
			_Cache.r = sprite.color.r;
			_Cache.g = g;
			_Cache.b = sprite.color.b;
			_Cache.a = sprite.color.a;
			sprite.color = _Cache;
		}
		/// <summary>background Color を設定</summary>
		static public void SetColorB( this SpriteRenderer sprite, float b)
		{
			_Cache.r = sprite.color.r;
			_Cache.g = sprite.color.g;
			_Cache.b = b;
			_Cache.a = sprite.color.a;
			sprite.color = _Cache;
		}
		/// <summary>background Color を設定</summary>
		static public void SetColorA( this SpriteRenderer sprite, float a)
		{
			_Cache.r = sprite.color.r;
			_Cache.g = sprite.color.g;
			_Cache.b = sprite.color.b;
			_Cache.a = a;
			sprite.color = _Cache;
		}

		/// <summary>sprite を設定</summary>
		static public void SetSprite( this GameObject go, Sprite sprite)
		{
			go.GetSpriteRenderer().sprite = sprite;
		}
	}
}
