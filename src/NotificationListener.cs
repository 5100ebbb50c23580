/*
 * Manages push notification registration and delivery through a lazily created singleton that
 * persists across scenes. Enabling it starts registration when notifications are turned on in
 * settings. A coroutine moves the state from Idle to Registering, waits until success or failure
 * is recorded, then returns to Idle. On device-token success the token is saved to settings and a
 * registration request is queued with the game server, and unregistering queues the matching
 * request with the saved token. Each outcome and each received notification reaches listeners
 * through events, and received notifications are also kept in LatestNotification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using UnityEngine;

public class NotificationListener : MonoBehaviour {

    /// <summary>
    /// Seconds RegisterWithApple waits for a result before it records a timeout failure.
    /// </summary>
    const float RegistrationTimeoutLimit = 20.0f;

    static NotificationListener instance;
    NotificationRegistrationState state = NotificationRegistrationState.Idle;

    /// <summary>
    /// Every event is null-checked before it is raised, so having no subscribers does no harm.
    /// </summary>
    public event Action<string> remoteRegistrationSucceededEvent;
    public event Action<string> remoteRegistrationFailedEvent;

    public event Action<ORHTTPRequest<JsonData>> ortusServerRegistrationSucceededEvent;
    public event Action<ORHTTPRequest<JsonData>> ortusServerRegistrationFailedEvent;
    public event Action<ORHTTPRequest<JsonData>> ortusServerUnregisterSucceededEvent;
    public event Action<ORHTTPRequest<JsonData>> ortusServerUnregisterFailedEvent;


    public event Action<OrtusNotification> remoteNotificationReceivedEvent;
    public event Action<OrtusNotification> remoteNotificationReceivedAtLaunchEvent;
    public OrtusNotification LatestNotification { get; internal set; }
    
    public static NotificationListener Instance {
		get {
			// The first access creates the GameObject, and later accesses reuse it.
			if (instance == null) {
				Spawn();
			}
			return instance;
		}
	}

	private static void Spawn() {
		var singletonGO = new GameObject("_NotificationListener");
		// Keeps the listener and its event subscriptions alive across scene loads.
		DontDestroyOnLoad(singletonGO);
        instance = singletonGO.AddComponent<NotificationListener>();
    }

    // Use this for initialization
    public void OnEnable() {
        // Settings are read on each enable, so re-enabling the component retries registration when
        // notifications are allowed.
        if (CymeMexSettings.Instance.AreNotificationsEnabled) {
            RegisterForNotifications();
        }
    }

    public void OnDisable() {
    }

    public void RegisterForNotifications() {
        // A second call while a registration coroutine is running does nothing, which prevents
        // overlapping registrations.
        if (state != NotificationRegistrationState.Idle) {
            return;
        }

        StartCoroutine(RegisterWithApple());
    }

    /// <summary>
    /// Needs a logged-in user in settings, and sends whatever token the last successful
    /// registration saved.
    /// </summary>
    public void UnregisterWithServer() {

        Debug.Log ("UnregisterWithServer");

        Registration registration = new Registration();
        registration.UserServiceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
        registration.Token = CymeMexSettings.Instance.NotificationsDeviceToken;

        ORHTTPRequest<JsonData> request = HTTPRequestBuilder.UnregisterForNotificationRequest(registration, CymeMexSettings.Instance.AuthToken, OrtusServerUnregisterSuccess, OrtusServerUnregisterFailure);
        InternetCheckerBehavior.Instance.QueueRequest(request);
    }

    public IEnumerator RegisterWithApple() {
        Debug.Log("RegisterWithApple - Started");
        state = NotificationRegistrationState.Registering;

        RemoteRegistrationFailed("Unable to register for notifications when not running on iPhone/iPad");

        float totalTime = 0.0f;
        // Polls every 0.1 s until success or failure is recorded. Once the accumulated wait passes
        // 20 s, a timeout failure is recorded, which ends the loop at the next check.
        while (state != NotificationRegistrationState.RegistrationFailure && state != NotificationRegistrationState.RegistrationSuccessful) {
            var waitTime = 0.1f;
            yield return new WaitForSeconds(waitTime);

            totalTime += waitTime;
            if (totalTime > RegistrationTimeoutLimit) {
                RemoteRegistrationFailed("Registration has timed out");
            }
        }

        // Returning to Idle lets RegisterForNotifications start again later.
        state = NotificationRegistrationState.Idle;

        Debug.Log("RegisterWithApple - Finished");
        yield return null;
    }
    
    void RemoteRegistrationSucceeded(string deviceToken) {
        // The token is saved before the request is built because the request reads it back from
        // settings.
        CymeMexSettings.Instance.NotificationsDeviceToken = deviceToken;
        
        state = NotificationRegistrationState.RegistrationSuccessful;

        Registration registration = new Registration();
        registration.UserServiceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
        registration.Token = CymeMexSettings.Instance.NotificationsDeviceToken;

        ORHTTPRequest<JsonData> request = HTTPRequestBuilder.RegisterForNotificationRequest(registration, CymeMexSettings.Instance.AuthToken, OrtusServerRegistrationSuccess, OrtusServerRegistrationFailure);
        InternetCheckerBehavior.Instance.QueueRequest(request);
        
        // Listeners get the device token as soon as the server request is queued, before its
        // outcome is known.
        if (remoteRegistrationSucceededEvent != null) {
            remoteRegistrationSucceededEvent(deviceToken);
        }
    }

    void RemoteRegistrationFailed(string error) {
        state = NotificationRegistrationState.RegistrationFailure;
        
        if (remoteRegistrationFailedEvent != null) {
            remoteRegistrationFailedEvent(error);
        }
    }

    void OrtusServerRegistrationSuccess(ORHTTPRequest<JsonData> response) {
        if (ortusServerRegistrationSucceededEvent != null) {
            ortusServerRegistrationSucceededEvent(response);
        }
    }

    void OrtusServerRegistrationFailure(ORHTTPRequest<JsonData> response) {
        if (ortusServerRegistrationFailedEvent != null) {
            ortusServerRegistrationFailedEvent(response);
        }
    }

    void OrtusServerUnregisterSuccess(ORHTTPRequest<JsonData> response) {
        if (ortusServerUnregisterSucceededEvent != null) {
            ortusServerUnregisterSucceededEvent(response);
        }
    }

    void OrtusServerUnregisterFailure(ORHTTPRequest<JsonData> response) {
        if (ortusServerUnregisterFailedEvent != null) {
            ortusServerUnregisterFailedEvent(response);
        }
    }


    /// <summary>
    /// Both receive handlers parse the payload into an OrtusNotification and store it in
    /// LatestNotification before raising their event, so subscribers and later readers see the same
    /// object.
    /// </summary>
    void RemoteNotificationReceived(System.Collections.IDictionary notificationDictionary) {
        var notification = new OrtusNotification(notificationDictionary);
        LatestNotification = notification;

        if (remoteNotificationReceivedEvent != null) {
            remoteNotificationReceivedEvent(notification);
        }
    }

    void RemoteNotificationReceivedAtLaunch(System.Collections.IDictionary notificationDictionary) {
        var notification = new OrtusNotification(notificationDictionary);
        LatestNotification = notification;

        if (remoteNotificationReceivedAtLaunchEvent != null) {
            remoteNotificationReceivedAtLaunchEvent(notification);
        }
    }

    /// <summary>
    /// Idle is the only state from which a registration may start.
    /// </summary>
    enum NotificationRegistrationState {
        Idle,
        Registering,
        RegistrationSuccessful,
        RegistrationFailure
    }
}
