/*
 * Relays roll exit to the parent LocomotionController; sets CombatController.FreshAttack on attack
 * start and clears it on attack end.
 */
using UnityEngine;

public class EventController : MonoBehaviour
{
	public void ExitRoll()
	{
		this.GetComponentInParent<LocomotionController>().ExitRoll();
	}

	public void AttackStart()
	{
		CombatController.FreshAttack = true;
	}

	public void AttackEnd()
	{
		CombatController.FreshAttack = false;
	}
}
