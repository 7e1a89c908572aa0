// Stand-in for Unity's Camera (an orthographic camera's maths, no rendering): not Unity.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float _aspect = -1f;
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float depth;
		public Color backgroundColor = Color.black;

		// Screen's aspect unless set.
		public float aspect
		{
			get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
			set { _aspect = value; }
		}
		public void ResetAspect() { _aspect = -1f; }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// The first enabled camera on an active object tagged MainCamera (or named "Main Camera").
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && (c.gameObject.tag == "MainCamera" || c.gameObject.name == "Main Camera")) return c;
				return null;
			}
		}

		// Viewport (0..1, z = distance along the view) to world, for a camera looking along +z.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
	}
}
