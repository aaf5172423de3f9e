// The fighting parts of the scenes: the death window with its Revive button, and the monster gates of
// the field (a gate spawns its monster when the player comes near).
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>Where the field's monster gate stands (15 ahead of the field's spawn point), and its id.</summary>
        public static readonly Vector3 MonsterGatePoint = new Vector3(20f, 0f, 35f);
        public const int MonsterGateId = 0;

        /// <summary>The field's monster gate, with the goblin.</summary>
        static void BuildFieldGates(Transform world) => MonsterGate(world, MonsterGateId, MonsterGatePoint, Prefabs.Goblin);

        /// <summary>The death window centralGUI shows on death; its Revive button calls the local
        /// player's CombatController.Revive, as the inspector wires it.</summary>
        static void BuildDeathWindow(Transform parent, centralGUI cg)
        {
            var death = Window("DeathWindow", parent, false);
            Label(death.transform, "DeathLabel", "You have died.");
            var revive = Child("ReviveButton", death.transform);
            Add<BoxCollider>(revive);
            Add<UIButton>(revive).onClick.Add(new EventDelegate(() => GOD.mainPlayer.GetComponent<CombatController>().Revive()));
            cg.deathWindow = death;
        }

        /// <summary>The field's monster gate: tagged "monsterSpawn", its fading material, the monster it names.</summary>
        public static GameObject MonsterGate(Transform parent, int id, Vector3 position, GameObject enemy)
        {
            var gate = Child("MonsterGate" + id, parent, "monsterSpawn");
            gate.transform.position = position;
            var material = new Material(Shader.Find("Particles/Additive")) { name = "GateMaterial" };
            material.SetFloat("_InvFade", 1f);
            Add<MeshRenderer>(gate).sharedMaterial = material;
            Add<PhotonView>(gate);
            var spawn = Add<monsterSpawn>(gate);
            spawn.Enemy = enemy;
            spawn.PortalId = id;
            spawn.RespawnTime = 5;
            return gate;
        }
    }
}
