/*
 * Counts thali pickups for a tutorial mission, driven by the Thali_Collected game event rather
 * than by CheckMission. StartMission copies the required count, registers for the event, resets
 * and shows the check panel and logs an analytics start under the mission name. Each accepted
 * pickup decrements the count and ticks the panel. At zero the handler deregisters, clears loop
 * mode, shows the completion text, hands its panel to the manager and ends the mission. The
 * protected constructor and CountsThali let a subclass supply another panel, analytics name and
 * pickup filter.
 */
using System;

public class ThaliCollectionMission : ITutorialMissionHandler
{
    TutorialMissionInfo _tutMissionInfo;
    int _thalisToCollect;
    TutorialModeManager _tutManagerRef;
    bool _missionActive;
    ItemCheckPanel _checkPanelRef;
    string _gaMissionName;


    public ThaliCollectionMission( TutorialModeManager tutManagerRef )
        : this( tutManagerRef, tutManagerRef._TutUI._LaddooCheckPanel, "thali" )
    {
    }

    // A thali mission with its own check panel and analytics name
    protected ThaliCollectionMission( TutorialModeManager tutManagerRef, ItemCheckPanel checkPanelRef, string gaMissionName )
    {
        _tutManagerRef = tutManagerRef;
        _checkPanelRef = checkPanelRef;
        _gaMissionName = gaMissionName;
    }

    // Whether the thali just collected counts for the mission
    protected virtual bool CountsThali()
    {
        return true;
    }
    public void StartMission( TutorialMissionInfo tutMissionInfo )
	{

        // Returning early keeps a running mission's count and panel from being reset and avoids
        // registering the handler a second time.
        if( _missionActive )
        {
            return;
        }
		_tutMissionInfo = tutMissionInfo;
        _thalisToCollect = _tutMissionInfo._Count;

        SimpleEventManager.RegisterForEvent(GameEvents.Thali_Collected, OnThaliCollected );

		_missionActive = true;
        UpdateMissionText( _tutMissionInfo._MissionText );

        _checkPanelRef.Reset();
        _checkPanelRef.gameObject.SetActive( true );

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, _tutManagerRef._GATutWorld, _gaMissionName);
	}

    private void UpdateMissionText( string t )
    {
        if( t != null && t != string.Empty )
        {
            t = t.Replace( "$C", string.Empty + _thalisToCollect);
        }

        _tutManagerRef.SetTutorialMissionText( t );
    }


   // do nothing, we check from the callback when thalis are collected
    public void CheckMission()
    {
        if( !_missionActive )
        {
            return;
        }

        if( _thalisToCollect > 0 )
        {
            return;
        }
    }

    private  void OnThaliCollected()
    {
        if( !_missionActive )
        {
            return;
        }

        // A pickup that CountsThali rejects leaves the count and panel untouched.
        if( !CountsThali() )
        {
            return;
        }

        _thalisToCollect--;
        // Ticks the number collected so far; with _Count 5 and 2 left, item 3 is checked.
        _checkPanelRef.CheckItem( _tutMissionInfo._Count - _thalisToCollect );

         if( _thalisToCollect > 0 )
         {
            UpdateMissionText( _tutMissionInfo._MissionText );
            return;
         }

        // Deregistering here, together with clearing _missionActive, stops later pickups from
        // affecting this mission.
        SimpleEventManager.DeRegisterForEvent(GameEvents.Thali_Collected, OnThaliCollected );
        _missionActive = false;
        _tutManagerRef.SetLevelLoopMode( 0 );
        UpdateMissionText( _tutMissionInfo._MissionCompleteText );
        // The manager's ClearMissionText later hides and resets this panel.
        _tutManagerRef._CurrentActiveCheckPanel = _checkPanelRef;
        _tutManagerRef.EndMission();

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, _tutManagerRef._GATutWorld, _gaMissionName);
    }
}
