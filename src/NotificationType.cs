/*
 * Notification kinds numbered from 0. NONE is 6, not 0, and sits between other members.
 */
using UnityEngine;

public enum NotificationType
{
    BOBBLE = 0,
    FACEBOOK,
    TRY_ME,
    FREE_BANK,
    TRY_ME_OVER,
    VIDEO_WATCHED,
    NONE,
    TRY_ME_OVER_IAP,
    APP_UPDATE,
    LETTER_COLLECT
}
