/*
 * Turns the state of a finished ORHTTPRequest into one RequestOutcomeType and acts on it.
 * GetOutcomeType ranks the mapping result, mapping exception and HTTP status into an outcome.
 * GetAlertMessageForOutcomeType turns that same outcome into user text. TryHandleFailure logs it
 * and, when alerts are wanted, shows a NOTICE panel. The WithAlerts and Silently wrappers differ
 * only in the presentAlerts flag, though a 401 or an invalid platform version always shows the
 * panel. ConvertHTTPResponse separately maps a raw response body to a ServiceReturnStatus.
 */
using UnityEngine;
using CymeMex.Models;
using CymeMex.Models.JsonCompat;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;
using BestHTTP;

public static class ORHTTPRequestExtensions
{

	public static void TryHandleFailureWithAlerts<T>(this ORHTTPRequest<T> request, out RequestOutcomeType requestOutcome)
	{
		TryHandleFailure(request, out requestOutcome, true);
	}

	public static void TryHandleFailureWithAlerts<T>(this ORHTTPRequest<T> request)
	{
		RequestOutcomeType requestOutcome;
		TryHandleFailureWithAlerts(request, out requestOutcome);
	}

	/// <summary>
	/// Stays quiet for most failures, but HTTP401Error and InvalidPlatformVersion still present a
	/// panel because TryHandleFailure overrides the flag for them.
	/// </summary>
	public static void TryHandleFailureSilently<T>(this ORHTTPRequest<T> request, out RequestOutcomeType requestOutcome)
	{
		TryHandleFailure(request, out requestOutcome, false);
	}

	public static void TryHandleFailureSilently<T>(this ORHTTPRequest<T> request)
	{
		RequestOutcomeType requestOutcome;
		TryHandleFailureSilently(request, out requestOutcome);
	}

	static void TryHandleFailure<T>(this ORHTTPRequest<T> request, out RequestOutcomeType requestOutcome, bool presentAlerts)
	{
		requestOutcome = request.GetOutcomeType();
		string buttonLabel = "OK";

		// GetAlertMessageForOutcomeType re-derives the outcome itself. For Success it yields the
		// text "Success", which is never shown because the panel check below excludes Success.
		string alertMessage = request.GetAlertMessageForOutcomeType();

		// Created for every outcome so the panel call always gets an events object, but only the
		// 401 case attaches a handler.
		AlertMenuEvents events = new AlertMenuEvents();
		switch(requestOutcome)
		{
		case RequestOutcomeType.NullMappingResult:
			LogHelper.Log("ORHTTPRequestExtensions.TryHandleFailure: Mapping result is null");
			break;
		case RequestOutcomeType.MappingException:
			LogHelper.Log("ORHTTPRequestExtensions.TryHandleFailure: Mapping exception: " + request.MappingException.Message);
			break;
		case RequestOutcomeType.HTTP401Error:
			LogHelper.Log("ORHTTPRequestExtensions.TryHandleFailure: HTTP Error 401 Unauthorized");
			// Forces the panel even from the Silently variants, because dismissing this notice is
			// what triggers the logout.
			presentAlerts = true;
			events.DidDismissWithIndex += (behavior, index) => 
			{
				// Only a dismissal with index 0 logs out; any other index leaves the session as it
				// is.
				if(index == 0)
				{
					LogOutAndGoToTitleScreen();
				}
			};
			break;
		case RequestOutcomeType.InvalidPlatformVersion:
			LogHelper.Log("ORHTTPRequestExtensions.TryHandleFailure: Invalid Platform Error");
			presentAlerts = true;
			break;
		case RequestOutcomeType.OtherError:
			LogHelper.Log("ORHTTPRequestExtensions.TryHandleFailure: RequestOutcomeType.OtherError");
			break;
		case RequestOutcomeType.MatchNotFound:
			LogHelper.Log("ORHTTPRequestExtensions.TryHandleFailure: RequestOutcomeType.MatchNotFound");
			break;
		case RequestOutcomeType.ConnectionToServerFailed:
			LogHelper.Log("ORHTTPRequestExtensions.TryHandleFailure: Could Not Connect To Server");
			break;
		case RequestOutcomeType.NoInternet:
			LogHelper.Log("ORHTTPRequestExtensions.TryHandleFailure: No Internet Access");
			break;
		}

		// For example, NoInternet through WithAlerts shows the connection message with a single OK
		// button.
		if(requestOutcome != RequestOutcomeType.Success && presentAlerts)
		{
			AlertRootBehavior.Instance.PresentAlertPanel("NOTICE", alertMessage, buttonLabel, events);
		}
	}

	/// <summary>
	/// All nine outcomes GetOutcomeType can return have a case here, so the throwing default is
	/// never reached for its results.
	/// </summary>
	static string GetAlertMessageForOutcomeType<T>(this ORHTTPRequest<T> request)
	{
		string alertMessage;

		RequestOutcomeType outcomeType = request.GetOutcomeType();
		switch(outcomeType)
		{
		case RequestOutcomeType.NullMappingResult:
		case RequestOutcomeType.MappingException:
			alertMessage = "The server has encountered an error. Please try again later.";
			break;
		case RequestOutcomeType.HTTP401Error:
			alertMessage =  "Your session has expired. Please log in again.";
			break;
		case RequestOutcomeType.InvalidPlatformVersion:
			alertMessage = "Invalid platform version found.";
			break;
		case RequestOutcomeType.OtherError:
			// MappingResult is non-null here, because OtherError and MatchNotFound are only chosen
			// after the null check in GetOutcomeType.
			alertMessage = AlertMessages.GetErrorMessageForSubCode(request.MappingResult.SubCode);
			break;
		case RequestOutcomeType.MatchNotFound:
			alertMessage = AlertMessages.GetErrorMessageForSubCode(request.MappingResult.SubCode);
			break;
		case RequestOutcomeType.Success:
			alertMessage = RequestOutcomeType.Success.ToString();
			break;
		case RequestOutcomeType.ConnectionToServerFailed:
			alertMessage = "Failed to connect to the CymeMex servers. Please try again.";
			break;
		case RequestOutcomeType.NoInternet:
			alertMessage = "Could not access the Internet. Please check your connection and try again.";
			break;
		default:
			throw new System.Exception("Unsupported RequestOutcomeType in ORHTTPRequestExtensions.GetAlertMessageForOutcomeType");
		}

		return alertMessage;
	}

	/// <summary>
	/// The order of checks is the priority: a null MappingResult wins over everything but a 401
	/// reply, and the connection and no-internet codes are tested before MappingException and the
	/// HTTP status.
	/// </summary>
	public static RequestOutcomeType GetOutcomeType<T>(this ORHTTPRequest<T> request)
	{
		RequestOutcomeType outcomeType;

		if(request.MappingResult == null)
		{
			// Only a 200 reply is mapped, so a 401 (an expired session) arrives here, not at the 401 check below.
			outcomeType = request.Request.Response != null && request.Request.Response.StatusCode == 401 ? RequestOutcomeType.HTTP401Error : RequestOutcomeType.NullMappingResult;
		}
		else if(request.MappingResult.Code == ServiceReturnCodeMajor.ConnectionToServerFailed)
		{
			outcomeType = RequestOutcomeType.ConnectionToServerFailed;
		}
		else if(request.MappingResult.Code == ServiceReturnCodeMajor.NoInternet)
		{
			outcomeType = RequestOutcomeType.NoInternet;
		}
		else if(request.MappingException != null) 
		{
			outcomeType = RequestOutcomeType.MappingException;
		}
		else if(request.Request.Response.StatusCode == 401)
		{
			outcomeType = RequestOutcomeType.HTTP401Error;
		}
		else if(request.MappingResult.SubCode == ServiceReturnCodeMinor.InvalidPlatformVersion)
		{
			outcomeType = RequestOutcomeType.InvalidPlatformVersion;
		}
		else if(request.MappingResult.SubCode == ServiceReturnCodeMinor.MatchDTOMatchNotFound)
		{
			outcomeType = RequestOutcomeType.MatchNotFound;
		}
		else if(request.MappingResult.Code == ServiceReturnCodeMajor.OK)
		{
			outcomeType = RequestOutcomeType.Success;
		}
		else
		{
			outcomeType = RequestOutcomeType.OtherError;
		}

		return outcomeType;
	}

	/// <summary>
	/// Runs from the 401 panel's dismiss handler. It clears the session first, then hides the
	/// messenger only when the upgraded-privilege flag is set. It then scans the loaded scenes for
	/// one named MainMenuScene.
	/// </summary>
	static void LogOutAndGoToTitleScreen()
	{
		CymeMexSettings.Instance.LogOut();

		if(CymeMexSettings.Instance.UpgradedAccountPrivilegeEnabled)
		{
			OrtusMessengerBehavior.Instance.HideMessenger();
		}

		bool foundMainMenuScene = false;
		for(int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; ++i)
		{
			if("MainMenuScene" == UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name)
			{
				foundMainMenuScene = true;
				break;
			}
		}

		// When that scene is not loaded, it is loaded through the loading screen with the default
		// state. Otherwise the loaded menu pops back to TitleMenuBehavior.
		if(!foundMainMenuScene)
		{
			LoadingScreenManager.Instance.LoadMainMenuScene(MainMenuState.Default, null); 
		}
		else
		{
			MainMenuRootBehavior.Instance.PopToPanel(typeof(TitleMenuBehavior), PanelControllerTransitionType.Right);
		}
	}

	/// <summary>
	/// Deserializes the whole body text with JsonMapper; nothing is caught here, so anything the
	/// mapper throws reaches the caller.
	/// </summary>
	public static ServiceReturnStatus<T> ConvertHTTPResponse<T>(this HTTPResponse response)
	{
		ServiceReturnStatus<T> serviceReturnStatus = JsonMapper.ToObject<ServiceReturnStatus<T>>(response.DataAsText);
		return serviceReturnStatus;
	}
}
