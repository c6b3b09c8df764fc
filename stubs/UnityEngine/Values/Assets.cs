// Stand-in for Unity's asset types ScriptableObject, Sprite, Texture2D, RenderTexture, Material, Font, AudioClip (engine not available here): plain data, nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		readonly Color[] _Pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear = false)
		{
			this.width = width; this.height = height; _Pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color c) => _Pixels[y * width + x] = c;
		/// <summary>Nothing is rendered here: the screen and render targets are blank, so the pixels are cleared to black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
					_Pixels[(destY + y) * width + destX + x] = new Color(0f, 0f, 0f);
		}
		public void Apply() { }
		/// <summary>The raw RGBA bytes of the pixels (no PNG compression).</summary>
		public byte[] EncodeToPNG()
		{
			var bytes = new byte[_Pixels.Length * 4];
			for (int i = 0; i < _Pixels.Length; i++)
			{
				var c = _Pixels[i];
				bytes[i * 4] = (byte)(c.r * 255f); bytes[i * 4 + 1] = (byte)(c.g * 255f); bytes[i * 4 + 2] = (byte)(c.b * 255f); bytes[i * 4 + 3] = (byte)(c.a * 255f);
			}
			return bytes;
		}
	}

	public class RenderTexture : Object
	{
		public static RenderTexture active { get; set; }
		public int width { get; }
		public int height { get; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		/// <summary>Local bounds in world units (100 pixels a unit), offset by the pivot.</summary>
		public Bounds bounds { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite
		{
			rect = rect,
			bounds = new Bounds(new Vector3((0.5f - pivot.x) * rect.width, (0.5f - pivot.y) * rect.height) / 100f, new Vector3(rect.width, rect.height) / 100f),
		};
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> _Offsets = new Dictionary<string, Vector2>();
		public Vector2 GetTextureOffset(string name) => _Offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
		public void SetTextureOffset(string name, Vector2 value) => _Offsets[name] = value;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => System.Activator.CreateInstance<T>();
	}

	public class Font : Object { }

	public class AudioClip : Object
	{
		/// <summary>Seconds; 0 for a blank placeholder clip.</summary>
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}
}
