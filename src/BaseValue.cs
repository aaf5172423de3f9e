/*
 * Serializable pair of integers, Seconds and Gp, shown in the inspector.
 */
using UnityEngine;

using System;
using System.Xml.Serialization;
using AdvancedInspector;

[Serializable()]
[AdvancedInspector(InspectDefaultItems=true)]
public class BaseValue
{
	//Declare
	public int Seconds;
	public int Gp;
}
