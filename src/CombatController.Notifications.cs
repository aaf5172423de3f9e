using UnityEngine;
using RPGBox.Beings;

/// <summary>
/// The local player's combat wiring: the five combat keys and the notifications Update raises.
/// </summary>
public partial class CombatController
{
    /// <summary>
    /// Called from Start on the local "Player" only. The keys are added to GOD.InputHolder
    /// (OnDestroy removes the same pairs). The notifications are static, so they are assigned,
    /// not added, and a player built later replaces the handlers of one gone before.
    /// </summary>
    void SetupNotifications()
    {
        GOD.InputHolder.Add("Target Enemy", selectNearestEnemyToggle, KeyState.Up);
        GOD.InputHolder.Add("Cycle Left", getPreviousTarget, KeyState.Up);
        GOD.InputHolder.Add("Cycle Right", getNextTarget, KeyState.Up);
        GOD.InputHolder.Add("Primary Attack", PrimaryAttack, KeyState.Down);
        GOD.InputHolder.Add("Primary Attack", ReactivateDeathWindow, KeyState.Down);
        GOD.InputHolder.Add("Secondary Attack", SecondaryAttack, KeyState.Down);

        AnimationController anim = GetComponent<AnimationController>();
        SoundController sound = GetComponent<SoundController>();

        // HP reached 0: death window and camera, the "Dead" animation, the death sound.
        DeathNotification = Die;
        DeathNotification += anim.SetDead;
        DeathNotification += sound.PlayDeathSound;

        // Raised while Exp has reached ReqExp: level up (Exp back to 0), then the sound.
        LevelUpNotification = GetComponent<Player>().LevelUp;
        LevelUpNotification += sound.PlayLevelUpSound;

        // The idle stance follows the target's distance; the idleSpeed it sets stops the repeat.
        EnterAttackRangeNotification = anim.SwitchToBattleIdle;
        LeaveAttackRangeNotification = anim.SwitchToStandardIdle;
    }
}
