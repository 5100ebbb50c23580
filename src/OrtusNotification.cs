/*
 * Wraps a push notification as its alert text plus a type derived from that text, built either
 * from a raw payload dictionary or directly from a string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class OrtusNotification {
    public string Alert { get; internal set; }
    public OrtusNotificationType NotificationType { get; internal set; }

    /// <summary>
    /// Extracts the alert first and then runs the string constructor, so both paths classify the
    /// notification the same way.
    /// </summary>
    public OrtusNotification(IDictionary userInfo)
        : this(AlertFromUserInfo(userInfo))
    {
    }

    public OrtusNotification(string alert) {
        Alert = alert;
        NotificationType = OrtusNotificationTypeExtensions.OrtusNotificationTypeWithAlert(alert);
    }

    private static string AlertFromUserInfo(IDictionary userInfo) {
        // Returns the first string alert found under an "aps" entry whose value is a JsonObject.
        // Any other shape yields an empty string, which classifies as Game.
        foreach (DictionaryEntry entry in userInfo) {
            object key = entry.Key;

            if (key.Equals("aps") && entry.Value is JsonObject) {
                JsonObject apsDictionary = (JsonObject)entry.Value;

                if (apsDictionary.ContainsKey("alert") && apsDictionary["alert"] is string) {
                    return (string)apsDictionary["alert"];
                }
            }
        }

        return string.Empty;
    }
}
