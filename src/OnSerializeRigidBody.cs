using UnityEngine;

/// <summary>
/// Options for PhotonView observing a RigidBody or RigidBody2D.
/// </summary>
public enum OnSerializeRigidBody
{
	/// <summary>Serialize the Velocity only.</summary>
	OnlyVelocity,
	/// <summary>Serialize the angularVelocity only.</summary>
	OnlyAngularVelocity,
	/// <summary>Serialize both velocities Velocity and AngularVelocity.</summary>
	All
}
