/*
 * Internal JSON context conditions: inside an array or object, property or not-a-property, or
 * value.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
