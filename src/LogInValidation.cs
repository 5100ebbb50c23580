using System.Text.RegularExpressions;

/// <summary>
/// Checks account input before it is sent: each check returns the alert text for the first
/// problem found, or null when the input may be submitted.
/// </summary>
public static class LogInValidation
{
	private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

	public static string CheckEmail(string email)
	{
		return email != null && EmailPattern.IsMatch(email) ? null : AlertMessages.InvalidEmailAddress;
	}

	/// <summary>
	/// A user name has 1 to 25 characters.
	/// </summary>
	public static string CheckUsername(string username)
	{
		return username != null && username.Length >= 1 && username.Length <= 25 ? null : AlertMessages.InvalidUsername;
	}

	/// <summary>
	/// A password has at least 6 characters.
	/// </summary>
	public static string CheckPassword(string password)
	{
		return password != null && password.Length >= 6 ? null : AlertMessages.PasswordTooShort;
	}
}
