/*
 * Defines bar width constants, 301 for health and 219 for magic and experience, alongside bar
 * rects and fill fractions.
 */
using UnityEngine;

public class combatGUI : Photon.MonoBehaviour
{
	public const float healthGUIWidth = 301f;
	public const float magicGUIWidth = 219f;
	public const float expGUIWidth = 219f;
	
	private Rect hpBar;
	private Rect spBar;
	
	private float hpFraction;
	private float spFraction;
	private float expFraction;
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
