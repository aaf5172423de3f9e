/*
 * Serializable holder grouping a fixed array of three GUIPiece entries.
 */
using UnityEngine;

[System.Serializable]
public class inventoryButton
{
	public GUIPiece[] inventoryButtons = new GUIPiece[3];
}
