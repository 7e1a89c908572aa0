// Stand-in for Unity's LayerMask: not Unity.
namespace UnityEngine
{
	public struct LayerMask
	{
	}
}
