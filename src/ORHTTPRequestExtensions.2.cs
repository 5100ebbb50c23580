using CymeMex.Models.JsonCompat;
using CymeMex.Models.DTO.v1;
using CymeMex.Webservice;
using BestHTTP;

/// <summary>
/// The part of ORHTTPRequestExtensions that reads a finished request and its reply; the alerts and
/// the log-out it leads to are in ORHTTPRequestExtensions.cs.
/// </summary>
public static partial class ORHTTPRequestExtensions
{
	/// <summary>
	/// The order of checks is the priority: a null MappingResult wins over everything, and the
	/// connection and no-internet codes are tested before MappingException and the HTTP status.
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
		else if((ServiceReturnCodeMajor)request.MappingResult.Code == ServiceReturnCodeMajor.OK)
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
	/// Parses the response body text as JSON straight into ServiceReturnStatus&lt;T&gt;.
	/// </summary>
	public static ServiceReturnStatus<T> ConvertHTTPResponse<T>(this HTTPResponse response)
	{
		ServiceReturnStatus<T> serviceReturnStatus = JsonMapper.ToObject<ServiceReturnStatus<T>>(response.DataAsText);
		return serviceReturnStatus;
	}
}
