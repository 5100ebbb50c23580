/*
 * Moves a point, given in a base transform's local space, along a horizontal circle around the
 * world Y axis by an arc length, and returns its position and facing back in that local space.
 */
using System;
using UnityEngine;

public class ArcPlacementHelper {
	public static OrtusTransform OrtusTransformWithTransformAndArcLength(Transform baseTransform, float arcLength) {
		return OrtusTransformWithTransformAndArcLength(baseTransform, Vector3.zero, arcLength);
	}
	
	public static OrtusTransform OrtusTransformWithTransformAndArcLength(Transform baseTransform, Vector3 offset, float arcLength) {
		Vector3 position = baseTransform.TransformPoint(offset);
		float radius = Vector3.Distance(position, new Vector3(0,position.y,0));
		float baseRotation = Quaternion.FromToRotation(position, -Vector3.forward).eulerAngles.y;
		// Arc length becomes degrees as length*360/(2πr): with radius 2 and arc length π, the
		// point turns 90 degrees past its starting bearing.
		double angle = (arcLength * 360.0)/(2.0 * Math.PI * radius) + baseRotation;
		double x = radius * Math.Sin(Math.PI * angle/180.0);
		double z = radius * Math.Cos(Math.PI * angle/180.0);
		Vector3 returnPosition = new Vector3((float)x, position.y, -(float)z);
		returnPosition = baseTransform.InverseTransformPoint(returnPosition);
		Quaternion returnRotation = Quaternion.Euler(0, -(float)angle, 0);
		returnRotation = Quaternion.Inverse(baseTransform.rotation) * returnRotation;
		return new OrtusTransform(returnPosition, returnRotation);
	}
}
