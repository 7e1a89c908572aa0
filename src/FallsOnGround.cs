using UnityEngine;

// On the player: whether it has fallen (set by the run when the player crashes)
public class FallsOnGround : MonoBehaviour
{
    public bool _HasFallen;

    public void RestartGame()
    {
        _HasFallen = false;
    }
}
