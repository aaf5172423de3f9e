/*
 * Serializable set of eight GameObject references, one per named slot; each defaults to null.
 */
using UnityEngine;

[System.Serializable]
public struct AttachmentSlots
{
		public GameObject	Head;
		public GameObject	Body;
		public GameObject	LeftHand;
		public GameObject	RightHand;
		public GameObject	LeftFoot;
		public GameObject	RightFoot;
		public GameObject	Accessory1;
		public GameObject	Accessory2;
}
