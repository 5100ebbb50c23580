/*
 * A parameterless delegate that produces an IJsonWrapper instance for its caller.
 */
namespace LitJson
{
	public delegate IJsonWrapper WrapperFactory();
}
