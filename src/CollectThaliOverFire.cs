// Thalis count only when collected while the player is over fire
public class CollectThaliOverFire : ThaliCollectionMission
{
    public CollectThaliOverFire( TutorialModeManager tutManagerRef )
        : base( tutManagerRef, tutManagerRef._TutUI._FlamingThaliCheckPanel, "flaming_thali" )
    {
    }

    protected override bool CountsThali()
    {
        PlayerController pc = PlayerUtil.ThePlayerController();
        return pc != null && pc.IsOverFire();
    }
}
