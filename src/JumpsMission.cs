/*
 * Counts jumps over obstacles for a tutorial mission and finishes the mission once the configured
 * number is reached. StartMission copies the target count, hooks the manager's
 * jumped-over-obstacles callback and the game-over override, then shows a reset check panel. Each
 * jump callback counts only while the player is in the air. At zero the mission unhooks both
 * callbacks, clears loop mode, shows the completion text and hands its panel to the manager before
 * ending. A death during the mission shows a popup and waits for a tap to restart the tutorial.
 */
using System;

public class JumpsMission : ITutorialMissionHandler
{
   TutorialMissionInfo _tutMissionInfo;
	int _jumpsToMake;
	TutorialModeManager _tutManagerRef;
	bool _missionActive;
    ItemCheckPanel _checkPanelRef;

	public JumpsMission( TutorialModeManager tutManagerRef )
	{
		_tutManagerRef = tutManagerRef;
        _checkPanelRef = tutManagerRef._TutUI._FlamesCheckPanel;
	}

	public void StartMission( TutorialMissionInfo tutMissionInfo )
	{
        // A repeated start while running is ignored, so the remaining count and ticked items are
        // kept.
        if( _missionActive )
        {
            return;
        }
		_tutMissionInfo = tutMissionInfo;
        _jumpsToMake = _tutMissionInfo._Count;

        GameManager.SetGameOverOverrideForTutorial( OnPlayerDie );
        _tutManagerRef._OnPlayerJumpedOverObstacles = OnPlayerJumped;

		_missionActive = true;
		UpdateMissionText( _tutMissionInfo._MissionText );

        _checkPanelRef.Reset();
        _checkPanelRef.gameObject.SetActive( true );

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, _tutManagerRef._GATutWorld, "jumps");
	}

	private void OnPlayerDie()
	{
        _tutManagerRef.ShowPlayerDiePopup( true );
        _tutManagerRef._OnScreenTouched = OnScreenTouched;
	}

    private void OnScreenTouched()
    {
        // Cleared first so a single tap runs the restart only once.
        _tutManagerRef._OnScreenTouched = null;
        _tutManagerRef.ShowPlayerDiePopup( false );
        _tutManagerRef.StartTutorialAfterPlayerDie();
    }

	private void UpdateMissionText( string t )
    {
        if( t != null && t != string.Empty )
        {
            // $C becomes the remaining count; with _Count 3 after one jump the text shows 2.
            t = t.Replace( "$C", string.Empty + _jumpsToMake);
        }

        _tutManagerRef.SetTutorialMissionText( t );
    }
	public void CheckMission()
	{
        if( !_missionActive )
        {
            return;
        }
	}

	private void OnPlayerJumped()
	{
		if( !_missionActive )
		{
			return;
		}

        // Jump events that arrive while grounded are ignored and do not count.
        if( !PlayerUtil.ThePlayerController().IsInAir() )
        {
            return;
        }

		_jumpsToMake--;
        // Ticks the number of jumps done so far; with _Count 3 and 1 left, item 2 is checked.
        _checkPanelRef.CheckItem( _tutMissionInfo._Count - _jumpsToMake );

		if( _jumpsToMake > 0 )
		{
			UpdateMissionText( _tutMissionInfo._MissionText );
			return;
		}

        GameManager.SetGameOverOverrideForTutorial(null);
        _tutManagerRef._OnPlayerJumpedOverObstacles = null;
        _missionActive = false;
        _tutManagerRef.SetLevelLoopMode( 0 );
        UpdateMissionText( _tutMissionInfo._MissionCompleteText );
        // Handing the panel over lets the manager's ClearMissionText hide and reset it later.
        _tutManagerRef._CurrentActiveCheckPanel = _checkPanelRef;
        _tutManagerRef.EndMission();

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, _tutManagerRef._GATutWorld, "jumps");
	}
}
