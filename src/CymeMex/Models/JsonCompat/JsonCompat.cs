/*
 * Declares three serialization option enums, each with its first member at 0, the default value.
 */
namespace CymeMex.Models.JsonCompat
{
	public enum MemberSerialization
	{
		OptOut,
		OptIn,
		Fields
	}

	public enum NullValueHandling
	{
		Include,
		Ignore
	}

	public enum Required
	{
		Default,
		AllowNull,
		Always
	}
}
