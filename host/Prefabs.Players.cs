// The player models' customization textures as Resources ("Male"/"Female", where
// CustomizationController loads the choices it syncs by index), and the townsperson whose outfit
// OufitSetter picks.
using UnityEngine;

namespace GameHost
{
    public static partial class Prefabs
    {
        /// <summary>Registers every texture option of the model's customization parts under
        /// <paramref name="folder"/>; the torso parts cover the body, so each masks it (alpha mask 4).</summary>
        static void RegisterLooks(GameObject model, string folder)
        {
            foreach (var part in model.GetComponentsInChildren<ArmorData>(true))
            {
                foreach (var tex in part.TextureOptions)
                    Resources.Register(folder + "/" + tex.name, tex);
                if (part.transform.parent.name == "Torso") part.BodyAlpha = 4;
            }
        }

        /// <summary>A townsperson with the parts OufitSetter dresses, named as it looks them up.</summary>
        public static GameObject Townsperson(Transform parent)
        {
            var npc = Scenes.Child("Townsperson", parent);
            foreach (var part in new[] { "Armor", "LeftBoot", "RightFoot", "Shorts", "Shoulder_Armor", "YUUKA_HAIR", "LHand", "LHand002" })
                Part(part, npc.transform).AddComponent<SkinnedMeshRenderer>().sharedMaterial = NewMaterial("Townsperson" + part);
            var outfit = npc.AddComponent<OufitSetter>();
            outfit.hairTextures = new[] { Tex("TownsHairBrown"), Tex("TownsHairBlack") };
            outfit.armorTextures = new[] { Tex("TownsArmorLeather"), Tex("TownsArmorCloth") };
            // Dragging it turns it, as the customization preview turns its character.
            npc.AddComponent<BoxCollider>();
            var turn = npc.AddComponent<UICustomizationRotateCharacter>();
            turn.RotateTarget = npc.transform;
            turn.RotateSpeed = 0.5f;
            return npc;
        }
    }
}
