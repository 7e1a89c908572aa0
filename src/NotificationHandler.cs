/*
 * Relays the notification button's click to the static OnClicked event, doing nothing without
 * subscribers.
 */
using System;
using UnityEngine;

public class NotificationHandler : MonoBehaviour {

    public static event Action OnClicked;

    // The notification button's click
    public void NotificationClicked() {
        if (OnClicked != null) {
            OnClicked();
        }
    }
}
