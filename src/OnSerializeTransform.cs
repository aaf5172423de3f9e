using UnityEngine;

/// <summary>
/// Options for PhotonView observing a Transform. 
/// </summary>
public enum OnSerializeTransform
{
	/// <summary>Serlialize Transform.position only.</summary>
	OnlyPosition,
	/// <summary>Serialize Transform.rotation only.</summary>
	OnlyRotation,
	/// <summary>Serialize Transform.localScale only. It's enough to set this once (costs performance if done often).</summary>
	OnlyScale,
	/// <summary>Serialize both Transform.position and Transform.rotation.</summary>
	PositionAndRotation,
	/// <summary>Serialize Transform.position, Transform.rotation and Transform.localScale.</summary>
	All
}
