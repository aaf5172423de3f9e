/*
 * Holds an integer-to-integer map as a component on its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class PsdImportedOutput : MonoBehaviour {

	public Dictionary<int, int> references = new Dictionary<int, int>();

}
