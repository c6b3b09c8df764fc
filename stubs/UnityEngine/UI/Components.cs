// Stand-in for Unity's renderers, Animator, Animation and AudioSource (engine not available here): state only, nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material _Material;
		/// <summary>The renderer's own material, made on first use as Unity does.</summary>
		public Material material { get => _Material ??= new Material(); set => _Material = value; }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		Vector2? _Size;

		/// <summary>The drawn size in local units: the sprite's until set.</summary>
		public Vector2 size
		{
			get => _Size ?? (sprite == null ? Vector2.zero : (Vector2)sprite.bounds.size);
			set => _Size = value;
		}

		/// <summary>World bounds: the drawn size around the sprite's centre, moved to the position and scaled by the hierarchy.</summary>
		public Bounds bounds => new Bounds(transform.position + (sprite == null ? Vector3.zero : sprite.bounds.center), Vector3.Scale(size, transform.lossyScale));
	}

	public class SpriteMask : Renderer
	{
		public Sprite sprite;
	}

	public class Animation : Behaviour { }

	public struct AnimatorStateInfo
	{
		internal string Name;
		public float normalizedTime;
		public bool IsName(string name) => name == Name;
	}

	/// <summary>
	/// State machine without clips: the host names the states with DefaultState and AddTransition. A transition's condition is a trigger or
	/// bool name, "!name" for a false bool, or null to leave after one second in the state (each state counts as a one-second clip).
	/// </summary>
	public class Animator : Behaviour
	{
		List<(string From, string Cond, string To)> _Transitions = new List<(string, string, string)>();
		// created on first use, so a copied animator never shares the parameters of its original
		HashSet<string> _Triggers;
		Dictionary<string, bool> _Bools;
		string _State;
		float _Since;

		public string DefaultState { get; set; }
		string State => _State ??= DefaultState;

		public void AddTransition(string fromState, string trigger, string toState) => _Transitions.Add((fromState, trigger, toState));
		public void SetTrigger(string name)
		{
			(_Triggers ??= new HashSet<string>()).Add(name);
			Step();
		}

		public void SetBool(string name, bool value)
		{
			(_Bools ??= new Dictionary<string, bool>())[name] = value;
			Step();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Step();
			return new AnimatorStateInfo { Name = State, normalizedTime = Time.time - _Since };
		}

		bool Ready(string c)
		{
			if (c == null) return Time.time - _Since >= 1f;
			bool b = false;
			if (c[0] == '!') return !(_Bools != null && _Bools.TryGetValue(c.Substring(1), out b) && b);
			return (_Triggers != null && _Triggers.Contains(c)) || (_Bools != null && _Bools.TryGetValue(c, out b) && b);
		}

		/// <summary>Takes the transitions whose conditions hold, consuming triggers (not while disabled).</summary>
		void Step()
		{
			if (!enabled) return;
			for (int n = 0; n < _Transitions.Count; n++)
			{
				var t = _Transitions.Find(x => x.From == State && Ready(x.Cond));
				if (t.To == null) return;
				_Since = t.Cond == null ? _Since + 1f : Time.time;
				_Triggers?.Remove(t.Cond ?? "");
				_State = t.To;
			}
		}
	}

	/// <summary>Playing from Play until Stop; a clip that does not loop ends after its length on the game's clock.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop;
		public float volume = 1f;
		float _Start = -1f, _Paused = -1f;

		public bool isPlaying => _Start >= 0f && _Paused < 0f
			&& (loop || clip == null || clip.length <= 0f || Time.realtimeSinceStartup - _Start < clip.length);

		public void Play() { _Start = Time.realtimeSinceStartup; _Paused = -1f; }
		public void Stop() => _Start = -1f;
		public void Pause() { if (isPlaying) _Paused = Time.realtimeSinceStartup - _Start; }
		public void UnPause()
		{
			if (_Paused < 0f) return;
			_Start = Time.realtimeSinceStartup - _Paused;
			_Paused = -1f;
		}
	}
}
