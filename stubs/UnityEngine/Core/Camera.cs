// Stand-in for Unity's UnityEngine.Camera and Ray (engine not available here): an orthographic camera at its transform's position looking
// along +z over the whole screen; main is the active one tagged "MainCamera". Nothing is rendered.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main
		{
			get
			{
				foreach (var go in Host.Objects)
					if (go.tag == "MainCamera" && go.Live && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		/// <summary>Viewport (0..1 across the view, z = distance in front of the camera) to world.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), Vector3.forward);
		public void Render() { }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
}
