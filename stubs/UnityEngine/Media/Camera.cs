// Stand-in for Unity's Camera (an orthographic camera's maths, no rendering): not Unity.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float _aspect = -1f;
		public float orthographicSize = 5f;

		// Screen's aspect unless set.
		public float aspect
		{
			get { return _aspect > 0f ? _aspect : (float)Screen.width / Screen.height; }
			set { _aspect = value; }
		}

		// Viewport (0..1, z = distance along the view) to world, for a camera looking along +z.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
		}
	}
}
