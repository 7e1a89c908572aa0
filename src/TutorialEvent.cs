/*
 * Tutorial step kinds, from messages and missions through exit and double-jump hints, numbered in
 * declaration order up to Suggest_Double_Jump at 19.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public enum TutorialEvent
{
    /// <summary>
    /// None is the only explicit value, so inserting a member shifts every later number, including
    /// any value stored as a number.
    /// </summary>
    None = 0,
    Show_Message,
    Start_Mission,
    Check_Mission,
    Enable_DoubleJump,
    Level_Loop_Mode,
    Pause_Game,
    Spawn_Mount,
    Show_RankUp,
    Clear_MissionText,
    Load_NextTerrain,
    Jumped_Over_Obstacles,
    Letter_Collected,
    Exit_Tutorial,
    Show_Jump_Popup,
    Set_Jump_Popup_Title,
    Show_Jump_Button,
    Show_The_Finger,
    Show_Tutorial_Complete,
    Suggest_Double_Jump
}
