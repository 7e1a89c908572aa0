// Thalis count only when collected while the player is over fire
public class CollectThaliOverFire : ITutorialMissionHandler
{
    TutorialMissionInfo _tutMissionInfo;
    int _thalisCollected;
    TutorialModeManager _tutManagerRef;
    bool _missionActive;
    ItemCheckPanel _checkPanelRef;

    public CollectThaliOverFire( TutorialModeManager tutManagerRef )
    {
        _tutManagerRef = tutManagerRef;
        _checkPanelRef = tutManagerRef._TutUI._FlamingThaliCheckPanel;
    }

    public void StartMission( TutorialMissionInfo tutMissionInfo )
    {
        if( _missionActive )
        {
            return;
        }
        _tutMissionInfo = tutMissionInfo;
        _thalisCollected = _tutMissionInfo._Count;

        SimpleEventManager.RegisterForEvent(GameEvents.Thali_Collected, OnThaliCollected );

        _missionActive = true;
        UpdateMissionText( _tutMissionInfo._MissionText );

        _checkPanelRef.Reset();
        _checkPanelRef.gameObject.SetActive( true );

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, _tutManagerRef._GATutWorld, "flaming_thali");
    }

    private void UpdateMissionText( string t )
    {
        if( t != null && t != string.Empty )
        {
            t = t.Replace( "$C", string.Empty + _thalisCollected);
        }

        _tutManagerRef.SetTutorialMissionText( t );
    }

    // do nothing, we check from the callback when thalis are collected
    public void CheckMission()
    {
    }

    private void OnThaliCollected()
    {
        if( !_missionActive )
        {
            return;
        }

        PlayerController pc = PlayerUtil.ThePlayerController();
        if( pc == null || !pc.IsOverFire() )
        {
            return;
        }

        _thalisCollected--;
        _checkPanelRef.CheckItem( _tutMissionInfo._Count - _thalisCollected );

        if( _thalisCollected > 0 )
        {
            UpdateMissionText( _tutMissionInfo._MissionText );
            return;
        }

        SimpleEventManager.DeRegisterForEvent(GameEvents.Thali_Collected, OnThaliCollected );
        _missionActive = false;
        _tutManagerRef.SetLevelLoopMode( 0 );
        UpdateMissionText( _tutMissionInfo._MissionCompleteText );
        _tutManagerRef._CurrentActiveCheckPanel = _checkPanelRef;
        _tutManagerRef.EndMission();

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, _tutManagerRef._GATutWorld, "flaming_thali");
    }
}
