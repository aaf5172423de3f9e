/*
 * On Start, finds named skinned mesh renderers among this character's children and gives them
 * random textures. The hair gets one texture picked from hairTextures. One texture picked from
 * armorTextures is shared by copies of one material on the armor, boots, shorts, shoulder armor
 * and hands.
 */
using UnityEngine;

public class OufitSetter : MonoBehaviour
{
	public Texture2D[] hairTextures;

	public Texture2D[] armorTextures;

	SkinnedMeshRenderer Armor;

	SkinnedMeshRenderer LeftBoot;

	SkinnedMeshRenderer RightBoot;

	SkinnedMeshRenderer LeftHand;

	SkinnedMeshRenderer RightHand;

	SkinnedMeshRenderer Shorts;

	SkinnedMeshRenderer Shoulder_Armor;

	SkinnedMeshRenderer hair;

	public bool shoulderPad = true;


	void Start ()
	{
		// GetComponentsInChildren includes this object itself; if two transforms share a name, the
		// later one found wins.
		Transform[] trs = gameObject.GetComponentsInChildren<Transform>();

		for(int i = 0; i < trs.Length; i++)
		{
			if(trs[i].name == "Armor")
			{
				Armor = trs[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			}
			else if(trs[i].name == "LeftBoot")
			{
				LeftBoot = trs[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			}
			else if(trs[i].name == "RightFoot")
			{
				RightBoot = trs[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			}
			else if(trs[i].name == "Shorts")
			{
				Shorts = trs[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			}
			else if(trs[i].name == "Shoulder_Armor")
			{
				Shoulder_Armor = trs[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			}
			else if(trs[i].name == "YUUKA_HAIR")
			{
				hair = trs[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			}
			else if(trs[i].name == "LHand")
			{
				LeftHand = trs[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			}
			else if(trs[i].name == "LHand002")
			{
				RightHand = trs[i].gameObject.GetComponent<SkinnedMeshRenderer>();
			}
		}

		// If any name above was not found, its field stays null and the material access throws; an
		// empty texture array also throws when indexed.
		Material hairMat = hair.material;
		Material newHairMat = new Material(hairMat);
		hair.material = newHairMat;

		Material mat = Armor.material;
		Material newMat = new Material(mat);
		// Integer Random.Range excludes its maximum, so three textures give index 0, 1 or 2.
		newHairMat.mainTexture = hairTextures[Random.Range(0, hairTextures.Length)];
		newMat.mainTexture = armorTextures[Random.Range(0, armorTextures.Length)];
		// Each part gets its own copy of newMat, so a later change to one part's material leaves
		// the others untouched.
		Armor.material = new Material(newMat);
		LeftBoot.material = new Material(newMat);
		RightBoot.material = new Material(newMat);
		Shorts.material = new Material(newMat);
        Shoulder_Armor.material = new Material(newMat);
        LeftHand.material = new Material(newMat);
        RightHand.material = new Material(newMat);
	}
}
