/// <summary>
/// Runs the tutorial's letter-collection mission. StartMission ignores calls while a mission is
/// active, takes the target count, hooks OnLetterCollected into the manager's
/// _OnPlayerCollectedLetter, resets and shows the word check panel, and logs a progression start.
/// CheckMission does nothing; each collected letter lowers the count left, ticks the panel item
/// numbered by letters collected so far, and rewrites the text with $C as the count left: with a
/// count of 3, the first letter ticks item 1 and shows 2. At zero it unhooks the callback, sets
/// level loop mode 0, shows the completion text, hands the panel to the manager, ends the mission
/// and logs completion.
/// </summary>
public class WordCollectionMission : ITutorialMissionHandler
{
    TutorialMissionInfo _tutMissionInfo;
    int _lettersToCollect;
    TutorialModeManager _tutManagerRef;
    bool _missionActive;
    ItemCheckPanel _checkPanelRef;

    public WordCollectionMission( TutorialModeManager tutManagerRef )
    {
        _tutManagerRef = tutManagerRef;
        _checkPanelRef = tutManagerRef._TutUI._WordCheckPanel;
    }

    public void StartMission( TutorialMissionInfo tutMissionInfo )
    {
        if( _missionActive )
        {
            return;
        }
        _tutMissionInfo = tutMissionInfo;
        _lettersToCollect = _tutMissionInfo._Count;

        _tutManagerRef._OnPlayerCollectedLetter = OnLetterCollected;

        _missionActive = true;
        UpdateMissionText( _tutMissionInfo._MissionText );

        _checkPanelRef.Reset();
        _checkPanelRef.gameObject.SetActive( true );

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, _tutManagerRef._GATutWorld, "word");
    }

    private void UpdateMissionText( string t )
    {
        if( t != null && t != string.Empty )
        {
            t = t.Replace( "$C", string.Empty + _lettersToCollect);
        }

        _tutManagerRef.SetTutorialMissionText( t );
    }

    // do nothing, we check from the callback when letters are collected
    public void CheckMission()
    {
    }

    private void OnLetterCollected()
    {
        if( !_missionActive )
        {
            return;
        }

        _lettersToCollect--;
        _checkPanelRef.CheckItem( _tutMissionInfo._Count - _lettersToCollect );

        if( _lettersToCollect > 0 )
        {
            UpdateMissionText( _tutMissionInfo._MissionText );
            return;
        }

        _tutManagerRef._OnPlayerCollectedLetter = null;
        _missionActive = false;
        _tutManagerRef.SetLevelLoopMode( 0 );
        UpdateMissionText( _tutMissionInfo._MissionCompleteText );
        _tutManagerRef._CurrentActiveCheckPanel = _checkPanelRef;
        _tutManagerRef.EndMission();

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, _tutManagerRef._GATutWorld, "word");
    }
}
