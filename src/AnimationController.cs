/*
 * Drives the player's Animator parameters each frame from cInput axes and LocomotionController
 * state, sending every change through NetworkSyncAnimation instead of setting the Animator
 * directly. Update sets the movement blend values, the roll direction and sitting. LateUpdate then
 * reconciles the Falling and Grounded flags using ground checks and a short downward raycast. Both
 * return early while centralGUI.isTyping is set or LocomotionController.IsControllable is false,
 * and they only act on objects tagged "Player".
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
	private Animator Animator;
	public float RollingStartTime;

	private void Awake()
	{
		Animator = GetComponentInChildren<Animator>();                                                      // Valid for only players
		// Layer 1, which GetArmsState reads, gets full weight.
		Animator.SetLayerWeight(1,1);
	}
		
	private void Update()
	{
		if (centralGUI.isTyping || !LocomotionController.IsControllable)
			return;
		
		if (tag == "Player")
		{
			NetworkSyncAnimation.SetFloat("Rotation", cInput.GetAxisRaw("Mouse X"));
			// Strafe eases toward the raw axis instead of jumping to it: a step from 0 to 1
			// advances 0.02 per frame, so it takes about 50 frames.
			NetworkSyncAnimation.SetFloat("Strafe", IncrementMinimally(cInput.GetAxisRaw("Horizontal"), "Strafe"));
			NetworkSyncAnimation.SetFloat("Vertical", -cInput.GetAxisRaw("Vertical"));
			// MoveType is 0.1 while the walk bool set by SetWalk is on, and 1 otherwise.
			NetworkSyncAnimation.SetFloat("MoveType", Animator.GetBool("walk") == true ? .1f : 1);

			if (!GetComponent<LocomotionController>().IsRolling)                                            // During forward rolling, only rotate but not reassign rolling direcion
			{
				// The int cast truncates, so only a full-axis value counts. Horizontal input wins
				// over vertical: right gives 2, left -2, negated vertical 1 gives 1 and -1 gives
				// -1. No input defaults to 1.
				if ((int)cInput.GetAxisRaw("Horizontal") == 1)
					NetworkSyncAnimation.SetInteger("Direction", 2);
				else if ((int)cInput.GetAxisRaw("Horizontal") == -1)
					NetworkSyncAnimation.SetInteger("Direction", -2);
				else if ((int)-cInput.GetAxisRaw("Vertical") == 1)
					NetworkSyncAnimation.SetInteger("Direction", 1);
				else if ((int)-cInput.GetAxisRaw("Vertical") == -1)
					NetworkSyncAnimation.SetInteger("Direction", -1);
				else
					NetworkSyncAnimation.SetInteger("Direction", 1);
			}
			
			// Sit is sent only when it differs from the Animator's current value.
			if (!GetComponent<LocomotionController>().Sit && Animator.GetBool("Sit"))
				NetworkSyncAnimation.SetBool("Sit", false);
			else if (GetComponent<LocomotionController>().Sit && !Animator.GetBool("Sit"))
				NetworkSyncAnimation.SetBool("Sit", true);
		}
	}
	
	private void LateUpdate()
	{
		if (centralGUI.isTyping || !LocomotionController.IsControllable)
			return;
		
		if (tag == "Player")
		{
			if (GetComponent<LocomotionController>().IsGrounded())
			{
				if (Animator.GetBool("Falling"))
				{
					// Falling stays set until the jump state has been left.
					if (!GetBaseState().IsName("Base Layer.jump"))
						NetworkSyncAnimation.SetBool("Falling", false);
				}
				if(!Animator.GetBool("Grounded"))
					NetworkSyncAnimation.SetBool("Grounded", true);
			}
			else                        // Is airborne?
			{														
				// The ray starts 0.2 below the pivot and reaches 0.5 further, so ground up to 0.7
				// units below the pivot keeps Falling from being set on small drops.
				bool OnGround = Physics.Raycast(new Vector3(transform.position.x, transform.position.y - 0.2f, transform.position.z), -Vector3.up, 0.5f);

				if (!Animator.GetBool("Falling") && !GetComponent<LocomotionController>().IsJumping())
				{
					if (!GetBaseState().IsName("Base Layer.jump"))
					{
						if (!OnGround)
						{
							NetworkSyncAnimation.SetBool("Falling", true);
						}
					}
				}

				if (Animator.GetBool("Grounded"))
					NetworkSyncAnimation.SetBool("Grounded", false);

				// Grounded, cleared just above, is set again in the same frame once a falling
				// character reports IsLanded.
				if (Animator.GetBool("Falling") && GetComponent<LocomotionController>().IsLanded())
						NetworkSyncAnimation.SetBool("Grounded", true);
			}
		}
	}

	/// <summary>
	/// Returns the next value of the named float moving toward incrementer. With current 0.5 and
	/// target 1 it returns 0.52. With target 0 it halves toward zero, so 0.5 becomes 0.25. If the
	/// current value has the opposite sign to the target, as with -0.3 toward 1, it returns 0
	/// first. If the two are equal, it returns the target.
	/// </summary>
	public float IncrementMinimally(float incrementer, string valueName)
	{
		if (Animator.GetFloat(valueName) < incrementer)
		{
			if ((incrementer > 0 && Animator.GetFloat(valueName) < 0) || (incrementer < 0 && Animator.GetFloat(valueName) > 0))
				return 0;

			if (incrementer != 0)
				return Animator.GetFloat(valueName) + 0.02f;
			else
				return Animator.GetFloat(valueName) + Mathf.Abs(Animator.GetFloat(valueName) / 2);

		}
		else if (Animator.GetFloat(valueName) > incrementer)
		{
			if ((incrementer > 0 && Animator.GetFloat(valueName) < 0) || (incrementer < 0 && Animator.GetFloat(valueName) > 0))
				return 0;

			if (incrementer != 0)
				return Animator.GetFloat(valueName) - 0.02f;
			else
				return Animator.GetFloat(valueName) - Mathf.Abs(Animator.GetFloat(valueName) / 2);
		}
		else
			return incrementer;
	}

	public AnimatorStateInfo GetBaseState()
	{
		return Animator.GetCurrentAnimatorStateInfo(0);
	}

	/// <summary>
	/// Reads layer 0, the same layer as GetBaseState.
	/// </summary>
	public AnimatorStateInfo GetAttackState()
	{
		return Animator.GetCurrentAnimatorStateInfo(0);
	}

	public AnimatorStateInfo GetArmsState()
	{
		return Animator.GetCurrentAnimatorStateInfo(1);
	}

	public AnimatorStateInfo GetNextBaseState()
	{
		return Animator.GetNextAnimatorStateInfo(0);
	}

	public void SwitchToStandardIdle()                                  // IdleSpeed = 0
	{
		NetworkSyncAnimation.SetFloat("idleSpeed", 0);
	}
	
	public void SwitchToBattleIdle()                                    // IdleSpeed = 1
	{
		NetworkSyncAnimation.SetFloat("idleSpeed", 1);
	}

	public void SetDead()
	{
		NetworkSyncAnimation.SetBool("Dead", true);
	}

	public void SetJumping()
	{
		NetworkSyncAnimation.SetTrigger("Jump");
	}

	/// <summary>
	/// The integer job is stored in the float parameter "Class".
	/// </summary>
	public void SetJob(int job)
	{
		NetworkSyncAnimation.SetFloat("Class", job);
	}
	
	public void SetWalk(bool walk)
	{
		NetworkSyncAnimation.SetBool("walk", walk);
	}
}
