/// <summary>
/// Result of a server request: Success, or one of several failure categories.
/// </summary>
public enum RequestOutcomeType
{
	Success,
	NullMappingResult,
	MappingException,
	HTTP401Error,
	InvalidPlatformVersion,
	ConnectionToServerFailed,
	MatchNotFound,
	NoInternet,
	OtherError
}
