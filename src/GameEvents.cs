/*
 * Game event names, where None is 0, so a field left unset or at its default means no event.
 */
using UnityEngine;

public enum GameEvents
{
	/// <summary>
	/// None is the only explicit value, so adding a member mid-list changes the number of every
	/// later member.
	/// </summary>
	None = 0,
	
	Thali_Collected,
	Word_Collected,
    Player_Jump,
    Word_Mission_Complete,
    Player_Died,
    TutorialFingerPressButtonFrame,
    TutorialFingerReleaseButtonFrame,
    Mount_Added,
    Mount_Lost,
    Mount_Transferred,
    Mount_Shield_Lost,
    BeatFriend_Finish,
    BackButtonPressed,
    Bobble_Head_Changed,
    New_Build_Version_Available,
    Player_Hit_Enemy_Fire,
    Main_Menu_Shown,
    Game_Over_Show,
    GamePlay_Started,
};
