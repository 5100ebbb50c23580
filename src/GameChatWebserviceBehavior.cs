/*
 * Polls the server for new chat messages of the current match and sends outgoing ones, reporting
 * both to an IGameChatDelegate. Start launches a coroutine loop. Each pass of the loop builds a
 * request from the delegate's match identifier and the creation time of the last message it holds.
 * It waits for the request, filters the result, waits on any pending database save, then hands the
 * batch to the delegate. RestartRefresher stops that loop and starts a new one. GameChatDelegate
 * must be set before Start, because the loop reads it before its first yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CymeMex.Client.Database.Managers;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;
using CymeMex.Webservice;
using UnityEngine;

public class GameChatWebserviceBehavior : MonoBehaviour
{
	/// <summary>
	/// Handle of the running polling loop, kept so that RestartRefresher can stop the old loop
	/// instead of leaving two loops polling.
	/// </summary>
	private Coroutine messageRefresher;
	
	public IGameChatDelegate GameChatDelegate { get; set; }
	
	public void Start()
	{
		GetMatchMessages();
	}
	
	public void RestartRefresher()
	{
		if (messageRefresher != null)
		{
			StopCoroutine(messageRefresher);
		}
		
		GetMatchMessages();
	}
	
	private void GetMatchMessages()
	{
		messageRefresher = StartCoroutine(KeepRefreshingMessages());
	}
	
	private IEnumerator KeepRefreshingMessages()
	{
		// True only for the first pass of each loop started, so the delegate can tell the initial
		// load from later updates. It is cleared after the first request, whatever the outcome.
		bool isFirstCall = true;
		
		while (true)
		{
			MatchMessageTime matchMessageTime = new MatchMessageTime();
			matchMessageTime.ServiceIdentifier = GameChatDelegate.GetMatchServiceIdentifier();
			// Since keeps its default while nothing is held yet. Otherwise it is the Created time
			// of the last held message, so each poll asks only for newer ones.
			if (GameChatDelegate.GameChatMessages != null && GameChatDelegate.GameChatMessages.Count > 0)
			{
				matchMessageTime.Since = GameChatDelegate.GameChatMessages.GetLast().Created;
			}
			
			ORHTTPRequest<DTOList<MatchMessage>> request = HTTPRequestBuilder.GetMatchMessages(matchMessageTime, CymeMexSettings.Instance.AuthToken);
			InternetCheckerBehavior.Instance.QueueRequest(request);

			// Yields one frame at a time until the queued request completes.
			while (!request.HasFinished)
			{
				yield return null;
			}
 
			RequestOutcomeType outcome;
			// The failure is handled without alerts, and only the outcome is used below.
			request.TryHandleFailureSilently(out outcome);
			if (outcome == RequestOutcomeType.Success)
			{
				List<MatchMessage> messagesToAdd = new List<MatchMessage>();
				List<MatchMessage> fetchedMessages = request.MappingResult.Payload;
				foreach (MatchMessage messageToAdd in fetchedMessages)
				{
					// Keeps a message only if its sender is a known player and its
					// ServiceIdentifier is not already held, so a message returned again by a
					// later poll is not delivered twice.
					if (GameChatDelegate.ContainsPlayerInfo(messageToAdd.FromUserServiceIdentifier) && (GameChatDelegate.GameChatMessages == null || !GameChatDelegate.GameChatMessages.Any(x => x.ServiceIdentifier.Equals(messageToAdd.ServiceIdentifier))))
					{
						messagesToAdd.Add(messageToAdd);
					}
				}
				
				if (DatabaseManagerBehavior.Instance.WaitingOnDatabaseSaveIO())
				{
					// Wait for the database save process to finish before we notify the delegate the we have additional data to process.
					// This is so that we do not risk corrupting data that at the moment is being written to a file/saved
					// and at the same time being mutated/updated
					yield return StartCoroutine(DatabaseManagerBehavior.Instance.WaitOnDatabaseSaveIO());
				}
				
				if (messagesToAdd.Count > 0)
				{
					GameChatDelegate.DidReceiveGameChatMessages(messagesToAdd, isFirstCall);
				}
			}
			
			isFirstCall = false;
			// After a success or a connectivity failure, the loop waits before polling again. Any
			// other outcome skips the wait and retries at once.
			if (outcome == RequestOutcomeType.Success || outcome == RequestOutcomeType.NoInternet
				|| outcome == RequestOutcomeType.ConnectionToServerFailed)
			{
				float waitTime = 0f;
				// The delay is read again each frame, so a change takes effect during the wait.
				while (waitTime < GameChatDelegate.GetRefreshDelay())
				{
					waitTime += Time.deltaTime;
					yield return null;
				}
			}
		}
	}
	
	public void SendMatchMessage(string message)
	{
		MatchMessage Message = new MatchMessage();
		Message.FromUserServiceIdentifier = CymeMexSettings.Instance.LoggedInUser.ServiceIdentifier;
		Message.MatchServiceIdentifier = GameChatDelegate.GetMatchServiceIdentifier();
		Message.Message = message;
		
		ORHTTPRequest<MatchMessage> request = HTTPRequestBuilder.SendMatchMessage(Message, CymeMexSettings.Instance.AuthToken, SendMatchMessageSuccess, SendMatchMessageFailure);
		InternetCheckerBehavior.Instance.QueueRequest(request);

		OrtusProgressHUD.Instance.ShowProgressHUDAfterDelay("Sending Message", 1f);
	}

	private void SendMatchMessageSuccess(ORHTTPRequest<MatchMessage> request)
	{
		MatchMessage message = request.MappingResult.Payload;

		// The poll may already have delivered this message, and this check stops it from being
		// added twice.
		if (!GameChatDelegate.GameChatMessages.Any(x => x.ServiceIdentifier.Equals(message.ServiceIdentifier)))
		{
			GameChatDelegate.DidSendGameChatMessage(message);
		}

		OrtusProgressHUD.Instance.HideProgressHUD();

		// Passes true on success here, while the failure path passes false.
		GameChatDelegate.GameChatTable.ResetInput(true);
	}

	private void SendMatchMessageFailure(ORHTTPRequest<MatchMessage> request)
	{
		OrtusProgressHUD.Instance.HideProgressHUD();
		
		GameChatDelegate.GameChatTable.ResetInput(false);
		
		// A MessagingMatchInviteNotFound sub-code gets no alert. Any other failure, including one
		// with no mapping result, goes through TryHandleFailureWithAlerts.
		if (request.MappingResult == null || request.MappingResult.SubCode != ServiceReturnCodeMinor.MessagingMatchInviteNotFound)
		{
			request.TryHandleFailureWithAlerts();
		}
	}
}
