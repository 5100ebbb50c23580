using BestHTTP;
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Models.JsonCompat;
using CymeMex.Utilities.Shared;
using System;
using System.Reflection;
using System.Text;

namespace CymeMex.Webservice
{
    /// <summary>
    /// Wraps one BestHTTP request. HasFinished makes the timeout path and the HTTP completion path
    /// mutually exclusive, so only one of them reports.
    /// </summary>
    public class ORHTTPRequest<T>
    {
        //
        // Things that the caller needs to read
        //
        public bool HasFinished { get; internal set; }

        // Whether or not the callback call was a success (i.e. mapping and everything worked)
        public bool WasSuccessful { get; internal set; }

        // The result of the mapping from json to our objects. Success/Failure determination
        // is based upon parsing of this and its fields.
        // WARNING: this will not work on untyped requests (e.g. GetChallengeBranchData)
        public ServiceReturnStatus<T> MappingResult { get; internal set; }

        // If there was an exception during the mapping, this is it
        public Exception MappingException { get; internal set; }

        // Pointer to the actual result of the entire request
        public HTTPRequest Request { get; internal set; }

        // In addition to the result, there may be an auth token header that needs to be given
        // back to the caller so that future requests may be authenticated with it.
        public string AcquiredAuthToken { get; internal set; }

        // If you want to change the base host for debugging
        public static Uri BaseUri
        {
            get
            {
                // Any non-null CustomServerURL overrides Constants.ActiveHost and must be an
                // absolute URI.
                if (CymeMexSettings.Instance.CustomServerURL != null)
                {
                    return new Uri(CymeMexSettings.Instance.CustomServerURL);
                }
                return new Uri(Constants.ActiveHost);
            }
        }

        private System.Action<ORHTTPRequest<T>> successCallback;
        private System.Action<ORHTTPRequest<T>> failureCallback;

        /// <summary>
        /// Defaults to 20 seconds through the constructor's optional parameter.
        /// </summary>
        private float TimeoutDelayInSeconds { get; set; }

        //
        // CAUSE: iOS: BestHTTP request queue will sometimes hang indefinitely when the server abruptly disappears (e.g. a deploy process). The connection neither succeeds nor fails immediately, making it indicate internet is available and then leaving BestHTTP in a broken state stuck ignoring all future requests. 
        // EFFECT: Clients make a request and the HTTP request is poised forever: it neither succeeds or fails, making the activity indicator spin forever without any way out without a force close.
        // WORKAROUND: Add a max timeout clause to abort any HTTP request that has not been cleared after some time

        // build up the HTTP request, but don't send it yet
        public ORHTTPRequest(string path, HTTPMethods method, object parameters, string authToken,
                             System.Action<ORHTTPRequest<T>> success, System.Action<ORHTTPRequest<T>> failure, float timeoutDelay = 20)
        {
            // create the request
            this.Request = new HTTPRequest(new Uri(BaseUri, path), method, OnRequestFinished);

            // common headers
            this.Request.SetHeader("Content-Type", "application/json");
            this.Request.SetHeader("Accept", "application/json");
            this.Request.SetHeader("X-Platform", CymeMexSettings.Instance.Platform.ToString());
            this.Request.SetHeader("X-Version", CymeMexSettings.Instance.Version);

            // the caller may not wish to authenticate us as of yet
            if (authToken != null)
            {
                // A null token means the header is omitted entirely.
                this.Request.SetHeader("X-Auth-Token", authToken);
            }

            // the caller may not give us any parameters
            if (parameters != null)
            {
                // The body is the JSON form of parameters; null parameters send no body.
                this.Request.RawData = Encoding.UTF8.GetBytes(JsonMapper.ToJson(parameters));
            }

            // set a timeout delay
            this.TimeoutDelayInSeconds = timeoutDelay;

            // the caller will want to know when we are done
            this.successCallback = success;
            this.failureCallback = failure;
        }

        // now that the caller is ready, get send this off
        public void Send()
        {
            // The timer is armed before sending. If the response arrives first, AbortRequest finds
            // HasFinished set and does nothing.
            OrtusTimedActionPerformerBehavior.PerformCallbackInSeconds(AbortRequest, TimeoutDelayInSeconds);
            Request.Send();
        }

        private void AbortRequest()
        {
            if (!this.HasFinished)
            {
                // FailOnTimeout sets HasFinished, so a late BestHTTP callback returns early at the
                // top of OnRequestFinished.
                FailOnTimeout();
                // if we aborted because of a timeout, we think we may be offline: have the internet checker re-confirm this
                InternetCheckerBehavior.Instance.ReportTimeout();
            }
        }

        public void OnRequestFinished(HTTPRequest request, HTTPResponse response)
        {
            // this request has been aborted/dequeued due to a timeout: prevent callback calls
            if (this.HasFinished)
            {
                return;
            }

            LogHelper.LogConnection(request, response);

            // This is set before any callback, so a later timer firing cannot fail the request a
            // second time.
            this.HasFinished = true;

            // check if the server returned anything
            if (response != null)
            {
                if (response.StatusCode == 200)
                {
                    // This starts as false, so a mapper that throws leaves the request failed.
                    WasSuccessful = false;

                    try
                    {
                        MappingResult = JsonMapper.ToObject<ServiceReturnStatus<T>>(response.DataAsText);

                        // Success needs a 200 status, a mapped status whose Code is Success, and a
                        // non-null Payload unless T is JsonData.
                        if (MappingResult != null && MappingResult.Code == ServiceReturnCodeMajor.OK)
                        {
                            // usual success conditions are that the mapper works and there's something in the payload
                            // however, in the case of GetChallengeBranchData, we are returning ServiceReturnStatus<JsonData>
                            // and we don't specify a payload explicitly, so we hackishly check for that
                            if (MappingResult.Payload != null || typeof(T) == typeof(LitJson.JsonData))
                            {
                                // The token is read only on success and is null when the header is
                                // absent.
                                AcquiredAuthToken = request.Response.GetFirstHeaderValue("X-Auth-Token");

                                WasSuccessful = true;
                            }
                        }
                    }
                    catch (Exception mappingException)
                    {
                        LogHelper.LogError("Encountered exception " + mappingException + " while processing response: " + request.Uri);
                        MappingException = mappingException;
                        // this exception will be raised and handled at a higher level
                    }

                    if (WasSuccessful)
                    {
                        CallSuccess();
                    }
                    else
                    {
                        CallFailure();
                    }
                }
                else // bad response code means this is a failure
                {
                    CallFailure();
                }
            }
            else // absence of response means that something went disastrously wrong
            {
                // A null response comes from a connection-level error rather than a server reply.
                CallFailure();
            }
        }

        private void CallSuccess()
        {
            if (this.successCallback != null)
            {
                this.successCallback(this);
            }
        }

        private void CallFailure()
        {
            if (this.failureCallback != null)
            {
                this.failureCallback(this);
            }
        }

        /// <summary>
        /// InternetCheckerBehavior calls this by name through reflection, so it must keep this name
        /// and stay public and parameterless.
        /// </summary>
        public void FailOnNoInternetConnection()
        {
            MappingResult = new ServiceReturnStatus<T>();
            MappingResult.Code = ServiceReturnCodeMajor.NoInternet;
            WasSuccessful = false;
            HasFinished = true;

            CallFailure();
        }

        public void FailOnTimeout()
        {
            MappingResult = new ServiceReturnStatus<T>();
            MappingResult.Code = ServiceReturnCodeMajor.ConnectionToServerFailed;
            WasSuccessful = false;
            HasFinished = true;

            CallFailure();
        }
    }
}
