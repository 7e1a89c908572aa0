using UnityEngine;

// On the player: whether it may double jump in the air
public class FliesInAir : MonoBehaviour
{
    public bool _DoubleJumpEnabled;
    public int _DoubleJumpsMade;

    public void EnableDoubleJump( bool state )
    {
        _DoubleJumpEnabled = state;
    }

    // Makes the player double jump now, whatever the inputs
    public void ForceInAirDoubleJump()
    {
        PlayerController pc = GetComponent<PlayerController>();
        if( pc != null )
        {
            pc._IsInAir = true;
        }
        _DoubleJumpsMade++;
    }
}
