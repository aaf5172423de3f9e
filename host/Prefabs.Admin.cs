// What the admin tools spawn, registered for Resources by the names their lists hold (their monster is
// the field's Goblin, Prefabs.Fight.cs): the gold chest ("Chest Template", tagged "treasure"), the info
// boards (plain, blue, red) for the Photon spawns, and the props "/spawn N" places (Resources "Spawn",
// with PropSync).
using UnityEngine;

namespace GameHost
{
    public static partial class Prefabs
    {
        public static GameObject Gold, ChestTemplate, InfoBoard, InfoBoardBlue, InfoBoardRed;

        public static void BuildAdmin()
        {
            // Only the name of the "Gold" entry is read: it spawns a Chest Template holding the gold.
            Gold = EngineLoop.NewPrefab("Gold");
            ChestTemplate = Networked("Chest Template", "treasure");
            ChestTemplate.AddComponent<treasure>();
            InfoBoard = Networked("Info Board");
            InfoBoardBlue = Networked("Info Board Blue");
            InfoBoardRed = Networked("Info Board Red");
            foreach (var prop in new[] { "Barrel", "Crate" }) Resources.Register("Spawn/" + prop, Prop(prop));
        }

        /// <summary>A prefab PhotonNetwork.Instantiate finds by name.</summary>
        static GameObject Networked(string name, string tag = null)
        {
            var g = EngineLoop.NewPrefab(name);
            if (tag != null) g.tag = tag;
            g.AddComponent<PhotonView>();
            g.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial(name);
            Resources.Register(name, g);
            return g;
        }

        /// <summary>A prop: a clickable box with PropSync (and the BoxSelector it requires).</summary>
        static GameObject Prop(string name)
        {
            var g = EngineLoop.NewPrefab(name);
            g.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial(name);
            g.AddComponent<BoxCollider>();
            g.AddComponent<PropSync>();
            return g;
        }
    }
}
