using UnityEngine;

// Marks the main bobble head object that BobbleHeadReplacer looks for (nothing to run here)
public class MainBobbleScript : MonoBehaviour
{
}
