using UnityEngine;

// The fireworks of the rank-up scene (art only: nothing to run here)
public class FireWorks : MonoBehaviour
{
}
