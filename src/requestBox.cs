/*
 * Draws Unity immediate-mode GUI panels: a two-button prompt and read-only info panels for a
 * weapon or consumable item. The prompt is an instance method that uses this component's own
 * styles and rectangles. The item panels are static and read only static copies of those settings,
 * which Awake fills and LateUpdate refreshes. So at least one instance must have woken before the
 * static methods run, and the caller sets selectedItem first. Like all GUI calls, these methods
 * are meant to run from an OnGUI pass every frame the panel should show.
 */
using BraneTor;
using RPGBox.Beings;
using RPGBox.Files;
using RPGBox.Items;
using RPGBox.MyMySQl;
using System;
using UnityEngine;
using Item = RPGBox.Items.Item;

public class requestBox : MonoBehaviour
{
    public GUIStyle windowStyle;
    /// <summary>
    /// The static copies let the static panel methods use styles set in the inspector without
    /// holding an instance; they stay null until Awake runs.
    /// </summary>
    public static GUIStyle staticWindowStyle;
    public GUIStyle buttonStyle;
    public GUIStyle labelStyle;
    public static GUIStyle staticLabelStyle;
    public GUIStyle exitButtonGUIStyle;
    public static GUIStyle staticExitButtonGUIStyle;
    public Rect exitButtonPos;
    /// <summary>
    /// Copied from exitButtonPos every LateUpdate, so changes made to the instance field during
    /// play reach the static panels a frame later.
    /// </summary>
    public static Rect staticExitButtonPos;

    public Rect windowRect = new Rect(203.77f, 143.68f, 451, 309);
    public static Rect staticWindowRect = new Rect(203.77f, 143.68f, 259.28f, 329);
    public Rect labelRect = new Rect(354.3f, 230.8f, 200, 29.52f);
    public Rect ok_rect = new Rect(284.34f, 408.15f, 80, 27);
    public Rect cancel_rect = new Rect(504.92f, 408.15f, 80, 27);
    public Rect[] dataLocationsWeapon = new Rect[2];
    public Rect[] dataLocationsConsumable = new Rect[2];
    public static Rect[] dataLocations = new Rect[2];
    public static Rect[] dataLocationsCons = new Rect[2];
    /// <summary>
    /// Shared by both info panels; whichever item is assigned here is the one drawn.
    /// </summary>
    public static Item selectedItem = new Item();
    /// <summary>
    /// Column x for every stat label; each row sits 15 units below the last, from 215 to 440 in the
    /// weapon panel.
    /// </summary>
    private static float xPos = 301.6f;

    public void Awake()
    {
        // assign references to item data
        dataLocations = dataLocationsWeapon;
        // Arrays are reference types, so the static fields now point at the instance arrays, and
        // later edits to those arrays show in the static panels.
        dataLocationsCons = dataLocationsConsumable;

        staticWindowStyle = windowStyle;
        // GUIStyle is a class, so this border change also applies to windowStyle, which showDialog
        // draws with.
        staticWindowStyle.border.left = 43;
        staticWindowStyle.border.right = 8;
        staticLabelStyle = labelStyle;

        staticExitButtonGUIStyle = exitButtonGUIStyle;
    }

    public void LateUpdate()
    {
        staticExitButtonPos = exitButtonPos;
    }

    /// <summary>
    /// Immediate mode: call it every GUI pass and it returns TRUE or FALSE only during the pass in
    /// which that button is clicked, and NO_ANSWER otherwise, so the caller keeps calling until it
    /// gets an answer.
    /// </summary>
    public ANSWER showDialog(String title, String message, String ok_button, String cancel_button)
    {
        GUI.Box(windowRect, title, windowStyle);
        GUI.Label(labelRect, message, labelStyle);
        if (GUI.Button(ok_rect, ok_button, buttonStyle))
        {
            return ANSWER.TRUE;
        }
        if (GUI.Button(cancel_rect, cancel_button, buttonStyle))
        {
            return ANSWER.FALSE;
        }
        return ANSWER.NO_ANSWER;
    }

    /// <summary>
    /// Each stat is looked up in WeaponStats.statList by its STATS key and drawn as one labelled
    /// row.
    /// </summary>
    public static void showWeaponItemInfo()
    {
        GUI.Box(staticWindowRect, selectedItem.name, staticWindowStyle);

        GUI.Label(dataLocations[1], "Weapon", staticLabelStyle);

        GUI.Label(new Rect(xPos, 215, 0, 0), "Weapon Attack: " + selectedItem.WeaponStats.statList[STATS.PHYSICAL_ATTACK], staticLabelStyle);
        GUI.Label(new Rect(xPos, 230, 0, 0), "Weapon Accuracy: " + selectedItem.WeaponStats.statList[STATS.PHYSICAL_ACCURACY], staticLabelStyle);
        GUI.Label(new Rect(xPos, 245, 0, 0), "Weapon Defence: " + selectedItem.WeaponStats.statList[STATS.PHYSICAL_DEFENSE], staticLabelStyle);
        GUI.Label(new Rect(xPos, 260, 0, 0), "Weapon Speed: " + selectedItem.WeaponStats.statList[STATS.DEXTERITY], staticLabelStyle);
        GUI.Label(new Rect(xPos, 275, 0, 0), "Weapon Effect: " + selectedItem.effect.ToString(), staticLabelStyle);
        GUI.Label(new Rect(xPos, 290, 0, 0), "Hp Boost: " + selectedItem.WeaponStats.statList[STATS.HP], staticLabelStyle);
        GUI.Label(new Rect(xPos, 305, 0, 0), "Sp Boost: " + selectedItem.WeaponStats.statList[STATS.SP], staticLabelStyle);
        GUI.Label(new Rect(xPos, 320, 0, 0), "Magic Accuracy: " + selectedItem.WeaponStats.statList[STATS.MAGIC_ACCURACY], staticLabelStyle);
        GUI.Label(new Rect(xPos, 335, 0, 0), "Magic Attack: " + selectedItem.WeaponStats.statList[STATS.MAGIC_ATTACK], staticLabelStyle);
        GUI.Label(new Rect(xPos, 350, 0, 0), "Magic Defence: " + selectedItem.WeaponStats.statList[STATS.MAGIC_DEFENSE], staticLabelStyle);
        GUI.Label(new Rect(xPos, 365, 0, 0), "Water: " + selectedItem.WeaponStats.statList[STATS.WATER_AFFINITY], staticLabelStyle);
        GUI.Label(new Rect(xPos, 380, 0, 0), "Thunder: " + selectedItem.WeaponStats.statList[STATS.THUNDER_AFFINITY], staticLabelStyle);
        GUI.Label(new Rect(xPos, 395, 0, 0), "Wood: " + selectedItem.WeaponStats.statList[STATS.WOOD_AFFINITY], staticLabelStyle);
        GUI.Label(new Rect(xPos, 410, 0, 0), "Darkness: " + selectedItem.WeaponStats.statList[STATS.DARKNESS_AFFINITY], staticLabelStyle);
        GUI.Label(new Rect(xPos, 425, 0, 0), "Earth: " + selectedItem.WeaponStats.statList[STATS.EARTH_AFFINITY], staticLabelStyle);
        GUI.Label(new Rect(xPos, 440, 0, 0), "Fire: " + selectedItem.WeaponStats.statList[STATS.FIRE_AFFINITY], staticLabelStyle);

        if (GUI.Button(staticExitButtonPos, string.Empty, staticExitButtonGUIStyle))
        {
        }
    }

    public static void showConsumableItemInfo()
    {
        GUI.Box(staticWindowRect, selectedItem.name, staticWindowStyle);

        GUI.Label(dataLocationsCons[1], "Consumable", staticLabelStyle);

        // Shows "No" only when temporary is false and "Yes" otherwise.
        GUI.Label(new Rect(xPos, 230, 0, 0), "Is Temporary: " + (selectedItem.consumableData.temporary == false ? "No" : "Yes"), staticLabelStyle);

        if (GUI.Button(staticExitButtonPos, string.Empty, staticExitButtonGUIStyle))
        {
        }
    }
}
