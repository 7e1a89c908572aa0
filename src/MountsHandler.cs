// Mount spawning: the spawner of the run is not part of this build; this keeps what was asked of it.
public class MountsHandler
{
    public static bool _SpawnChecking;                 // random mount spawns on (StartSpawnChecking)
    public static float _ForcedSpawnDistance = -1f;    // a mount asked for at this distance ahead of the player; -1: none

    public static void ForceMountSpawn( float distance )
    {
        _ForcedSpawnDistance = distance;
    }

    public static void StartSpawnChecking()
    {
        _SpawnChecking = true;
    }
}
