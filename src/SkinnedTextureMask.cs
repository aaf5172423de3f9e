/*
 * Every frame while this object's renderer is enabled, copies its mask into a numbered mask
 * property on the body's materials.
 */
using UnityEngine;

public class SkinnedTextureMask : MonoBehaviour
{
	public SkinnedMeshRenderer body;
	public int slot;
	public Texture mask;
	public bool both = false;

	void Update()
	{
		if (this.GetComponent<SkinnedMeshRenderer>().enabled)
		{
			if (!both)
			{
				// Slot 3 targets _Mask3, and here only the second material is set.
				body.materials[1].SetTexture("_Mask" + slot, mask);
			}
			else
			{
				body.materials[0].SetTexture("_Mask" + slot, mask);
				body.materials[1].SetTexture("_Mask" + slot, mask);
			}
		}
	}
}
