/*
 * Classifies a notification by its alert text.
 */
using UnityEngine;

public static class OrtusNotificationTypeExtensions {
    public static OrtusNotificationType OrtusNotificationTypeWithAlert(string alert) {
        // Case-sensitive substring match: any alert containing "friend request" is Friend, and
        // everything else, including empty text, is Game.
        if (alert.Contains("friend request")) {
            return OrtusNotificationType.Friend;
        } else {
            return OrtusNotificationType.Game;
        }
    }
}
