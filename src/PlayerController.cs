using UnityEngine;

// The player's controller: the state of the player that the run keeps. The run's physics are not part of this build;
// the run (or a test) sets _IsInAir, _IsOverFire and _GroundLevel.
public class PlayerController : MonoBehaviour
{
    public bool _IsInAir;
    public bool _IsOverFire;
    public float _GroundLevel;
    public Vector3 _VirtualSpacePosition;

    public bool IsInAir()
    {
        return _IsInAir;
    }

    public bool IsOverFire()
    {
        return _IsOverFire;
    }

    // Puts the player back at the position, on the ground
    public void ResetPlayer( Vector3 position )
    {
        _VirtualSpacePosition = position;
        transform.position = position;
        _IsInAir = false;
        _IsOverFire = false;
    }
}
