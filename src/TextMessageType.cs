/// <summary>
/// Message kinds numbered from 1 with Dead first, so 0 names no member, and Rate_Bobble ends the
/// list at 17.
/// </summary>
public enum TextMessageType
{
    Dead = 1,
    FallenAlive,
    TapToPlay,
    PauseMenu,
    Backflip,    
    Laddoo,
    ReviveScreen,
    PostReviveScreen,
    Milestone,
    MountingMount,
    TransferMount,
    Laddoo_Thali,
    BackFlipComplete,
    MountShieldLost,
    Rate_BeatFriends,
    Rate_RankUp,
    Rate_Bobble
}
