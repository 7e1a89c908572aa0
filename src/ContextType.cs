/*
 * Context kinds starting at 1, so RankUp is 2 and Bobble is 3.
 */
using UnityEngine;

public enum ContextType
{
    BeatFriends = 1,
    RankUp,
    Bobble
};
