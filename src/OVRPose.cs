using UnityEngine;

/// <summary>
/// structure representing a pose of a rigid body
/// </summary>
public struct OVRPose
{
	/// <summary>
	/// default(OVRPose) has an all-zero quaternion, not Quaternion.identity.
	/// </summary>
	public Vector3 position;
	
	public Quaternion orientation;
}
