/*
 * A Unity trigger component turns weapon-collider contact with objects whose root is tagged
 * "Enemy" or "People" into one damage hit per attack. While CombatController.FreshAttack is set
 * and the player's base animator layer is in an atk1 to atk3 state, each trigger callback stores
 * the touched object and an equipped hand slot, then schedules checkWeaponDamage 0.1 seconds
 * later. checkWeaponDamage clears the shared static FreshAttack flag, so only the first queued
 * check of a swing applies damage. It then routes by tag: enemies take local damage, other players
 * are damaged through the network controller, and other surfaces may play a clash sound. Awake
 * registers StartAttacking and EndAttacking with the player's CombatController to toggle the
 * IsAttacking field.
 */
using UnityEngine;
using System;

using RPGBox;
using RPGBox.Items;
using RPGBox.Beings;
using RPGBox.Beings.Statuses.Format;

public class DamageCollision : MonoBehaviour
{
    /// <summary>
    /// Name of the last object touched during an attack frame; it is set even when neither hand
    /// slot holds equipment and no damage check is queued.
    /// </summary>
    public static string lastHit;
    private bool IsAttacking;
    /// <summary>
    /// Only one pending target is kept, so a later trigger within the 0.1 second delay overwrites
    /// it and the check hits the most recent object.
    /// </summary>
    private GameObject lastHitTarget;
    /// <summary>
    /// 0 marks the left hand and 1 the right hand.
    /// </summary>
    private int lastHitWeaponNum;

    public void Awake()
    {
        // Requires GOD.mainPlayer to exist with a CombatController when this component wakes.
        GOD.mainPlayer.GetComponent<CombatController>().OnAttackStart(StartAttacking);
        GOD.mainPlayer.GetComponent<CombatController>().OnAttackEnd(EndAttacking);
    }

    // Collision checks if anything was hit
    void OnTriggerEnter(Collider other) {

        if (CombatController.FreshAttack) {

            if (other.transform.root.tag == "Enemy" || other.transform.root.tag == "People") {
                AnimatorStateInfo animatorInfo = GOD.mainPlayer.GetComponent<AnimationController>().GetBaseState();
                // This local flag comes from the animator state names, so renaming those states
                // would stop every hit from registering.
                bool IsAttacking = (animatorInfo.IsName("Base Layer.atk1") || animatorInfo.IsName("Base Layer.atk2") || animatorInfo.IsName("Base Layer.atk3"));

                
                if (IsAttacking) {

                    // The left hand is checked first, so when both hands are equipped the left
                    // slot is the one recorded.
                    if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.LEFT_HAND) != null)
                    {

                        lastHitTarget = other.gameObject;
                        lastHitWeaponNum = 0;
                        // Invoke resolves the method by its string name, so renaming
                        // checkWeaponDamage would silently stop damage.
                        Invoke("checkWeaponDamage", 0.1f);

                    }
                    else if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.RIGHT_HAND) != null)
                    {

                        lastHitTarget = other.gameObject;
                        lastHitWeaponNum = 1;
                        Invoke("checkWeaponDamage", 0.1f);

                    }

                    lastHit = other.gameObject.name;
                }
            }
        }

    }

    /// <summary>
    /// Repeats the enter logic so a collider already overlapping when a swing starts still
    /// registers; each frame may queue another check.
    /// </summary>
    void OnTriggerStay(Collider other) {

        if (CombatController.FreshAttack) {

            if (other.transform.root.tag == "Enemy" || other.transform.root.tag == "People") {
                AnimatorStateInfo animatorInfo = GOD.mainPlayer.GetComponent<AnimationController>().GetBaseState();
                bool IsAttacking = (animatorInfo.IsName("Base Layer.atk1") || animatorInfo.IsName("Base Layer.atk2") || animatorInfo.IsName("Base Layer.atk3"));

                
                if (IsAttacking) { 

                    if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.LEFT_HAND) != null)
                    {

                        lastHitTarget = other.gameObject;
                        lastHitWeaponNum = 0;
                        Invoke("checkWeaponDamage", 0.1f);

                    }
                    else if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.RIGHT_HAND) != null) {

                        lastHitTarget = other.gameObject;
                        lastHitWeaponNum = 1;
                        Invoke("checkWeaponDamage", 0.1f);

                    }

                    lastHit = other.gameObject.name;
                }
            }
        }
        
    }
    
    /// <summary>
    /// Exit also queues a check, testing the tag before FreshAttack.
    /// </summary>
    void OnTriggerExit(Collider other) {

        if (other.transform.root.tag == "Enemy" || other.transform.root.tag == "People") {
            if (CombatController.FreshAttack) {

                AnimatorStateInfo animatorInfo = GOD.mainPlayer.GetComponent<AnimationController>().GetBaseState();
                bool IsAttacking = (animatorInfo.IsName("Base Layer.atk1") || animatorInfo.IsName("Base Layer.atk2") || animatorInfo.IsName("Base Layer.atk3"));

                
                if (IsAttacking) { 

                    if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.LEFT_HAND) != null)
                    {

                        lastHitTarget = other.gameObject;
                        lastHitWeaponNum = 0;
                        Invoke("checkWeaponDamage", 0.1f);

                    }
                    else if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.RIGHT_HAND) != null) {

                        lastHitTarget = other.gameObject;
                        lastHitWeaponNum = 1;
                        Invoke("checkWeaponDamage", 0.1f);

                    }

                    lastHit = other.gameObject.name;
                }
            }
        
            // The weapon trail stops emitting whenever a tagged object leaves the trigger, even
            // outside an attack.
            GOD.mainPlayer.GetComponent<CombatController>()._trail.Emit = false;
        }
    }

    public void StartAttacking() {
        IsAttacking = true;
    }

    public void EndAttacking() {
        IsAttacking = false;
    }
    
    void checkWeaponDamage()
    {
        // Every trigger frame of a swing queues a check; only the first to run applies the hit.
        if (!CombatController.FreshAttack)
            return;

        // Cleared before any damage is applied so every other pending check from this swing
        // returns at the guard above.
        CombatController.FreshAttack = false;

        Collider _target = lastHitTarget.GetComponent<Collider>();
        
        if (_target.transform.root.tag == "Enemy") {

            if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.LEFT_HAND) != null)
            {

                // Damage is PHYSICAL_ATTACK clamped to 0..int.MaxValue, so a stat of -5 deals 0.
                // Push comes from the equipped weapon and the element from the player. The slot is
                // re-read from the inventory here rather than from lastHitWeaponNum.
                _target.GetComponent<EnemyController>().LocalTakeDamage(Mathf.Clamp(GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyStats.statList[STATS.PHYSICAL_ATTACK],0,int.MaxValue), GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.LEFT_HAND).weaponData.push, GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().InnateElement);
                
            }
            else if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.RIGHT_HAND) != null)
            {

                _target.gameObject.GetComponent<EnemyController>().LocalTakeDamage(Mathf.Clamp(GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyStats.statList[STATS.PHYSICAL_ATTACK],0,int.MaxValue), GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.FindEquip(ATTACH_SLOT.RIGHT_HAND).weaponData.push, GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().InnateElement);

            }


            // DAMAGE EFFECTS
            Quaternion damageEffectRotation = _target.transform.rotation;

            // The slash effect spawns at the target's position with the target's rotation.
            Instantiate(GOD.mainPlayer.GetComponent<CombatController>().SlashParticleEffect, _target.transform.position, damageEffectRotation);

            // Random.Range with integer bounds excludes the maximum, giving an offset of 0, 1 or
            // 2, so one of three consecutive entries starting at SwordAttackLight1 plays.
            GOD.mainPlayer.GetComponent<SoundController>().Play(PlayerSoundEffects.SwordAttackLight1 + UnityEngine.Random.Range(0, 3), 0.4f, true);
            
            // Only landed hits update TimeOfLastBattleAction; the ground and clash branches leave
            // it unchanged.
            GOD.mainPlayer.GetComponent<CombatController>().TimeOfLastBattleAction = Time.time;

        }
        else if (_target.transform.root.tag == "People") {

            // Player hits apply only when PvP is enabled or the local player is an admin;
            // otherwise nothing happens.
            if (GOD.mainPlayer.GetComponent<CombatController>().PvPEnabled || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin) {

                // Passes the clamped attack, the accuracy stat and false to the network
                // controller.
                GOD.netController.PlayerTakeDamage(_target.gameObject, Mathf.Clamp(GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyStats.statList[STATS.PHYSICAL_ATTACK], 0, int.MaxValue), GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyStats.statList[STATS.PHYSICAL_ACCURACY], false);

                //// DAMAGE EFFECTS
                Quaternion damageEffectRotation = _target.transform.rotation;

                Instantiate(GOD.mainPlayer.GetComponent<CombatController>().SlashParticleEffect, _target.transform.position, damageEffectRotation);

                GOD.mainPlayer.GetComponent<SoundController>().Play(PlayerSoundEffects.SwordAttackLight1 + UnityEngine.Random.Range(0, 3), 0.4f, true);
                
                GOD.mainPlayer.GetComponent<CombatController>().TimeOfLastBattleAction = Time.time;
            }

        } else if( _target.tag == "sand" || _target.tag == "Terrain") {
            // Ground surfaces are matched on the object's own tag rather than the root's, and make
            // no sound.
            return;
        } else {
            // Any other surface plays one of three clash sounds starting at SwordClash1.
            GOD.mainPlayer.GetComponent<SoundController>().Play(PlayerSoundEffects.SwordClash1 + UnityEngine.Random.Range(0, 3), 0.4f, true);
        }
    }
}
