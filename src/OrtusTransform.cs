/*
 * Holds a local position, rotation and scale without any parent link. MovableBehavior uses it as
 * an animation target and snapshot. Constructors without a scale default to (1,1,1), and the Euler
 * overloads convert through Quaternion.Euler.
 */
using UnityEngine;


/// <summary>
/// Similar to Unity's Transform, but does not contain a parent reference. Useful for containing transform state.
/// </summary>
public class OrtusTransform
{
	public OrtusTransform(Vector3 position, Quaternion rotation)
	{
		Scale = new Vector3(1, 1, 1);
		Position = position;
		Rotation = rotation;
	}
	
	public OrtusTransform(Vector3 position, Vector3 rotation)
	{
		Scale = new Vector3(1, 1, 1);
		Position = position;
		Rotation = Quaternion.Euler(rotation);
	}
	
	public OrtusTransform(Vector3 position, Quaternion rotation, Vector3 scale)
	{
		Scale = scale;
		Position = position;
		Rotation = rotation;
	}
	
	public OrtusTransform(Vector3 position, Vector3 rotation, Vector3 scale)
	{
		Scale = scale;
		Position = position;
		Rotation = Quaternion.Euler(rotation);
	}
	
	/// <summary>
	/// Vector3 and Quaternion are structs, so the copy is independent of other.
	/// </summary>
	public OrtusTransform(OrtusTransform other) 
	{
		Scale = other.Scale;
		Position = other.Position;
		Rotation = other.Rotation;
	}
	
	public Vector3 Scale { get; set; }
	public Vector3 Position { get; set; }
	public Quaternion Rotation { get; set; }
}
