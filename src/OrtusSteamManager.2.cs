using UnityEngine;
using System;
using System.Collections;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using Steamworks;

/// <summary>
/// The platform log-in of OrtusSteamManager, which ends in the alerts of ORHTTPRequestExtensions.cs.
/// </summary>
public partial class OrtusSteamManager
{
    /// <summary>
    /// Runs the steam login coroutine.
    /// </summary>
    /// <returns>The login runner.</returns>
    /// <param name="user">User.</param>
    public IEnumerator SteamLoginRunner(User user)
    {
        // The ticket buffer holds 256 bytes and only the first pcbTicket bytes are filled in; the
        // rest is discarded when the ticket is copied out below.
        byte[] pTicket = new byte[256];
        int cbTicket = 256;
        uint pcbTicket = 0; // actual size of the ticket
        // Invoke request for steam session ticket
        this.waitingOnSessionTicket = true;
        // The callback handle is kept in a field so it stays alive while the coroutine waits; it
        // must be created before GetAuthSessionTicket so the response cannot be missed.
        this.callbackGetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create(OnGetAuthSessionTicket);
        SteamUser.GetAuthSessionTicket(pTicket, cbTicket, out pcbTicket);
        float elapsedTime = 0F;
        // Wait until a response is received or times out
        while (this.waitingOnSessionTicket && (elapsedTime < 15F))    // 15 second limit seems fair
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Work with the response
        if (!this.waitingOnSessionTicket) {
            // Copies just the filled part of the buffer. For example, a 240-byte ticket keeps
            // pTicket[0..239] and drops the 16 trailing zero bytes.
            byte[] sessionTicket = new byte[pcbTicket];
            for (int i = 0; i < (int)pcbTicket; i++) {
                sessionTicket[i] = pTicket[i];
            }

            // BitConverter gives "0A-1B-..." form; removing the dashes leaves a plain uppercase
            // hex string, two characters per byte, sent in place of a password.
            string ticket = BitConverter.ToString(sessionTicket);
            ticket = ticket.Replace("-", string.Empty);
            user.Password = ticket;
            user.SteamIdentifier = this.SteamIdentifier;
            ORHTTPRequest<User> steamLogin = HTTPRequestBuilder.SteamLoginRequest(user);
            InternetCheckerBehavior.Instance.QueueRequest(steamLogin);
            // Waits a frame at a time until the queued request has finished, whatever its outcome.
            while (!steamLogin.HasFinished)
            {
                yield return null;
            }

            // Work with the request response
            var outcomeType = steamLogin.GetOutcomeType();
            if (outcomeType == RequestOutcomeType.Success)
            {
                // Log in to the Ortus User
                CymeMexSettings.Instance.LogIn(steamLogin.AcquiredAuthToken, steamLogin.MappingResult.Payload);
            }
            else
            {
                steamLogin.TryHandleFailureWithAlerts();

                // If the user is already logged in, log them out.
                if (CymeMexSettings.Instance.IsLoggedIn)
                {
                    CymeMexSettings.Instance.LogOut();
                }
            }
        }
        else {  // The response timed out - probably not authenticated because offline.
            // A timeout is handled like a failed sign-in: any existing session is ended.
            if (CymeMexSettings.Instance.IsLoggedIn)
            {
                // If the user is already logged in, log them out.
                CymeMexSettings.Instance.LogOut();
            }
        }
    }
}
