/*
 * Moves and rotates the parent transform by the Animator's root-motion deltas instead of letting
 * the Animator move this object.
 */
using UnityEngine;

public class AnimatorMove : MonoBehaviour
{
	void OnAnimatorMove()
	{
		Animator animator = GetComponent<Animator>();
		if (animator)
		{
			Vector3 newPosition = transform.parent.position;
			newPosition.y += animator.deltaPosition.y;
			newPosition.x += animator.deltaPosition.x;
			newPosition.z += animator.deltaPosition.z;
			transform.parent.position = newPosition; 

			Quaternion newRotation = transform.parent.rotation;
			// Right-multiplying applies the delta rotation in local space.
			newRotation = newRotation * animator.deltaRotation;
			transform.parent.rotation = newRotation;
		}

	}
}
