/*
 * Serializable record tying an icon texture and name to a job, rarity and item type for the
 * inspector.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using AdvancedInspector;

[Serializable()]
[AdvancedInspector(InspectDefaultItems=true)]
public class IconInformation
{
	//Declare
	public Texture2D Icon;
	public string IconName;
	public RPGBox.Beings.JOB IconJob;
	public RPGBox.Items.RARITY IconRarity;
	public RPGBox.Items.ITEMTYPE IconItemType;
}
