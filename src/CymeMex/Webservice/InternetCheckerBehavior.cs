using BestHTTP;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using CymeMex;
using UnityEngine;

// checks for internet connectivity before performing queued actions
namespace CymeMex.Webservice
{
    /// <summary>
    /// Singleton that sends queued requests one at a time. A request is sent only if connectivity
    /// was confirmed within the last PING_TIME_TO_LIVE seconds; otherwise it is failed through its
    /// FailOnNoInternetConnection method.
    /// </summary>
    public class InternetCheckerBehavior : MonoBehaviour
    {
        /// <summary>
        /// Set only by Spawn. A component added to an object any other way never becomes the
        /// instance.
        /// </summary>
        private static volatile InternetCheckerBehavior instance;

        // the queue from which requests are made
        List<object> requestQueue; // object allows us to avoid a generic parameter
        object currentRequest;
        bool processingRequests;
        bool internetConfirmed;
        float lastPingTime;
        int consecutivePingFailures;
        readonly int PING_FAILURES_TO_ASSUME_OFFLINE = 2;
        readonly float PING_TIME_TO_LIVE = 15;
        readonly float PING_TIMEOUT_SECONDS = 3.5f;
        readonly string PING_ADDRESS = "8.8.8.8";
        readonly string WWW_ADDRESS = "http://www.google.com"; // this seems better to ping than Ping(), but it doesn't use TCP connection sharing, so queued requests would all constantly re-ping

        // returns whether the last ping attempt succeeded or not
        public bool UserHasInternet
        {
            get { return internetConfirmed; }
        }

        public bool UserAssumedOffline
        {
            // With the threshold of 2, two checks in a row that end unconfirmed make PingsPerCheck
            // drop to 1.
            get { return consecutivePingFailures >= PING_FAILURES_TO_ASSUME_OFFLINE; }
        }

        // if the user is assumed to be offline (due to consecutive ping failures),
        // only ping once per check instead of twice.  this increases server timeout flexibility at the cost
        // of taking longer to confirm whether the user is actually online after consecutive ping failures occur
        // (for example, a server timeout will take 30 seconds instead of 15 seconds when assumed offline)
        private int PingsPerCheck
        {
            get { return (UserAssumedOffline) ? 1 : 2; }
        }

        public static InternetCheckerBehavior Instance
        {
            get
            {
                if (instance == null)
                {
                    // Spawn creates a GameObject, so the first access to Instance must happen on
                    // the main thread.
                    Spawn();
                }
                return instance;
            }
        }

        // This must be called from main thread only.
        private static void Spawn()
        {
            var gameObject = new GameObject();
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.name = "InternetCheckerBehavior";
            DontDestroyOnLoad(gameObject);
            instance = gameObject.AddComponent<InternetCheckerBehavior>();
        }

        public void Awake()
        {
            // The list is created here, so calling QueueRequest before Awake would hit a null
            // queue.
            requestQueue = new List<object>();
        }

        public void QueueRequest(object request)
        {
            // queue the request
            requestQueue.Add(request);

            // start processing the queue if it is not processing
            if (!processingRequests)
            {
                // StartCoroutine runs ProcessRequests up to its first yield at once.
                // processingRequests is therefore true before this returns, so a second call does
                // not start a second loop.
                StartCoroutine(ProcessRequests());
            }
        }

        private IEnumerator ProcessRequests()
        {
            processingRequests = true;

            // keep processing while the queue exists
            while (requestQueue.Count > 0)
            {
                // if there's no internet, wait for it before continuing the queue
                if (!internetConfirmed || Time.time - lastPingTime > PING_TIME_TO_LIVE)
                {
                    // A check runs when connectivity is unconfirmed or the last check is more than
                    // 15 seconds old. ReportTimeout clears the flag, so the next queued request
                    // forces a re-check.
                    yield return StartCoroutine(CheckForInternet());
                }

                // dequeue the front request
                currentRequest = requestQueue.Pop(0);

                // perform the request
                try
                {
                    if (internetConfirmed)
                    {
                        // Queued objects are dispatched by reflection. Each must expose public
                        // parameterless Send and FailOnNoInternetConnection methods, or GetMethod
                        // returns null and Invoke throws.
                        AllowRequest();
                    }
                    else
                    {
                        RejectRequest();
                    }
                }
                catch (Exception e)
                {
                    // A failing request is dropped so the rest of the queue is still processed.
                    LogHelper.LogError("queued request failed: " + e);
                }

                // Only one request is handled per frame.
                yield return null;
            }

            currentRequest = null;

            processingRequests = false;
            yield break;
        }

        private IEnumerator CheckForInternet()
        {
            // if absolutely no network is available, we don't even need to ping
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // This early exit leaves lastPingTime and consecutivePingFailures untouched.
                internetConfirmed = false;
                yield break;
            }

            // Each attempt waits up to 3.5 s of frame time. A full check is therefore at most
            // about 7 s with two pings, or 3.5 s when the user is assumed offline.
            for (int i = 0; i < PingsPerCheck; i++)
            {
                // begin pinging Ping to check connectivity
                float pingTimeout = PING_TIMEOUT_SECONDS;
                Ping checkPing = new Ping(PING_ADDRESS);

                // give the ping some time to check internet connectivity, but abort if it takes too long
                while (!checkPing.isDone)
                {
                    pingTimeout -= Time.deltaTime;
                    if (pingTimeout <= 0.0f)
                    {
                        break;
                    }
                    yield return null;
                }

                // Any ping that finishes before the timeout counts as success; the round-trip time
                // is not examined.
                internetConfirmed = checkPing.isDone; // confirmed here

                if (internetConfirmed)
                {
                    consecutivePingFailures = 0;
                   
                    break;
                }
               
                // Success breaks out of the loop first, so this line only ever logs failures.
                LogHelper.Log("ping " + i + ((internetConfirmed) ? " success" : " failure"));
            }

            lastPingTime = Time.time;

            if (!internetConfirmed)
            {
                // This counts once per failed check, not once per failed ping.
                consecutivePingFailures++;
            }

            LogHelper.Log("ping overall " + ((internetConfirmed) ? "success" : "failure"));
        }

        private void AllowRequest()
        {
            Type reflectedType = currentRequest.GetType();
            var sendMethod = reflectedType.GetMethod("Send");
            sendMethod.Invoke(currentRequest, null);
        }

        private void RejectRequest()
        {
            Type reflectedType = currentRequest.GetType();
            var failMethod = reflectedType.GetMethod("FailOnNoInternetConnection");
            failMethod.Invoke(currentRequest, null);
        }

        public void ReportTimeout()
        {
            // this could also be because the server disappeared between net reachability check and request launch
            // or because an Ortus error occurred on the server and an empty response was returned
            // but for the purposes of this check, ReportTimeout just means the net is unavailable
            LogHelper.Log("server timeout");
            internetConfirmed = false;
        }
    }
}
