/*
 * Inspector settings for one bending chain between two transforms, plus internal fields that Unity
 * does not serialize.
 */
using UnityEngine;
using System;

[Serializable]
public class BendingSegment
{
	public float bendingMultiplier = 0.6f;
	public Transform firstTransform;
	public Transform lastTransform;
	public float maxAngleDifference = 30.0f;
	public float maxBendingAngle = 80.0f;
	public float responsiveness = 5.0f;
	public float thresholdAngleDifference;
	internal float angleH;
	internal float angleV;
	internal Vector3 dirUp;
	internal Vector3 referenceLookDir;
	internal Vector3 referenceUpDir;
	internal int chainLength;
	internal Quaternion[] origRotations;
}
