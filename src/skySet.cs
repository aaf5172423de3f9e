/*
 * Holds four-entry inspector arrays of color, integer intensity, position and rotation, with no
 * behavior of its own.
 */
using UnityEngine;

/// <summary>
/// Day, Sunset, Night,sunrise
/// </summary>
public class skySet : MonoBehaviour {

	public Color[] dayColor = new Color[4];
	public int[] intensity = new int[4];
	public Vector3[] locationS = new Vector3[4];
	public Quaternion[] rotationS = new Quaternion[4];
}
