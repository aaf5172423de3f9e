/*
 * Acts as a warp point between this door and WarpingTo. While an object tagged Player is inside
 * the trigger, a prompt shows near the bottom right and releasing the Interact key calls
 * WarpPlayer. WarpPlayer moves GOD.mainPlayer to the same offset from WarpingTo that it had from
 * this door, turned to face back out. For dungeon doors it also sets the shared dungeon flag and
 * the player's PvP state.
 */
using RPGBox;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Items.Properties;
using RPGBox.Items.Instances;
using RPGBox.Items.Types;
using UnityEngine;

public class Door : MonoBehaviour
{

    public Transform WarpingTo;
    public bool IsDungeon;

    /// <summary>
    /// Set only by trigger events from Player-tagged objects, and cleared on exit or after a warp;
    /// both the prompt and the key check depend on it.
    /// </summary>
    private bool IsColliding = false;

    void OnGUI()
    {
        if (GOD.mainPlayer != null)
        {
            if (IsColliding)
            {
                GUILayout.Space(Screen.height - 175);

                GUILayout.BeginHorizontal();
                GUILayout.Space(Screen.width - 130);
                GUILayout.Label("[e] to enter.");
                GUILayout.EndHorizontal();
            }
        }
    }



    public void Update()
    {
        if (cInput.GetKeyUp("Interact"))
        {
            if (IsColliding)
            {
                WarpPlayer();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!IsColliding)
        {
            if (other.gameObject.tag == "Player")
            {
                IsColliding = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (IsColliding)
        {
            if (other.gameObject.tag == "Player")
            {
                IsColliding = false;
            }
        }
    }



    public void WarpPlayer()
    {
        // The controllers are disabled and the body made kinematic with zero velocity so nothing
        // moves the player while its transform is written directly below.
        GOD.mainPlayer.GetComponent<CharacterController>().enabled = false;
        GOD.mainPlayer.GetComponent<LocomotionController>().enabled = false;
       
        GOD.mainPlayer.GetComponent<Rigidbody>().isKinematic = true;
        GOD.mainPlayer.GetComponent<Rigidbody>().velocity = Vector3.zero;


        Vector3 relativePos = transform.InverseTransformPoint(GOD.mainPlayer.transform.position);
        Vector3 newPosition = WarpingTo.TransformPoint(relativePos);

        Vector3 relativeDir = transform.InverseTransformDirection(GOD.mainPlayer.transform.forward);
        // The direction is negated, so a player who walked into this door arrives facing out of
        // the destination.
        Vector3 newDirection = WarpingTo.TransformDirection(-relativeDir);

        GOD.mainPlayer.transform.position = newPosition;
        GOD.mainPlayer.transform.forward = newDirection;

        if (IsDungeon)
        {
            // A destination lower than this door counts as entering the dungeon and turns PvP on;
            // otherwise the player is leaving, and PvP falls back to the current field's IsPvP
            // setting.
            if (WarpingTo.position.y < transform.position.y)
            {
                GOD.warpHolder.IsCurrentlyInDungeon = true;
                GOD.mainPlayer.GetComponent<CombatController>().PvPEnabled = true;
            }
            else
            {
                GOD.warpHolder.IsCurrentlyInDungeon = false;
                GOD.mainPlayer.GetComponent<CombatController>().PvPEnabled = GOD.warpHolder.Fields[GOD.warpHolder.CurrentLocation].IsPvP;
            }
        }

        GOD.mainPlayer.GetComponent<CharacterController>().enabled = true;

        GOD.mainPlayer.GetComponent<Rigidbody>().isKinematic = false;
        GOD.mainPlayer.GetComponent<Rigidbody>().velocity = Vector3.zero;


        GOD.mainPlayer.GetComponent<LocomotionController>().enabled = true;
        // Cleared so the key does nothing more until a Player-tagged object enters the trigger
        // again.
        IsColliding = false;

    }
}
