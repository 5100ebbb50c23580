/// <summary>
/// The build's own identity: baseVersion is the dotted, purely numeric version sent to the server
/// and compared against the versions it supports.
/// </summary>
public static class AppInfo
{
	public const string baseVersion = "1.3";
}
