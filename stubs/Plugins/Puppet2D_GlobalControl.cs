// Stand-in for the Puppet2D plug-in's Puppet2D_GlobalControl component: holds the puppet's sorting-layer state only.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
	public string _SortingLayerName = "Default";
}
