using UnityEngine;

public class PlayerUtil
{
    // The player's controller (on the player's GameObject); null when there is no player
    public static PlayerController ThePlayerController()
    {
        return Object.FindObjectOfType<PlayerController>();
    }

    public static GameObject ThePlayer()
    {
        PlayerController pc = ThePlayerController();
        return pc == null ? null : pc.gameObject;
    }

    // The player's height above its ground level
    public static float HeightFromGround()
    {
        PlayerController pc = ThePlayerController();
        if( pc == null )
        {
            return 0f;
        }
        return pc.transform.position.y - pc._GroundLevel;
    }
}
