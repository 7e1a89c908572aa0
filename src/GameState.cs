/*
 * Game phases numbered 0 for start, 1 for play and 2 for end.
 */
using UnityEngine;

public enum GameState
{
    IN_START = 0,
    IN_PLAY,
    IN_END,
};
