// Level 3, a field the town's chaos gate warps to: its ground, "Respawn" point and the spawner that
// places remote players. The player and the town's system objects (GOD, GuiGod, the network and
// player cameras, kept by their dontDelete) come along from the town.
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        public const int FieldLevel = 3;
        /// <summary>Where warpingGod's field entry puts the player.</summary>
        public static readonly Vector3 FieldSpawn = new Vector3(20f, 0f, 20f);

        public static void BuildField()
        {
            var world = BuildGround("Field", FieldSpawn, true);
            BuildFieldObjects(world);
            BuildFieldGates(world.transform);
            world.SetActive(true);
        }

        /// <summary>An inactive root <paramref name="name"/> with the ground (200 square about the spawn; where
        /// <paramref name="terrain"/>, a Terrain 400 square, beyond the field's looping edge, whose corner and size
        /// give the terrain wrap its borders), the "Respawn" point and the "spawner" (remote players are spawned
        /// by it) at <paramref name="spawn"/>.</summary>
        public static GameObject BuildGround(string name, Vector3 spawn, bool terrain = false)
        {
            var world = Root(name);
            var ground = Child("Ground", world.transform);
            if (terrain)
            {
                ground.transform.position = new Vector3(spawn.x - 200f, spawn.y, spawn.z - 200f);
                Add<Terrain>(ground).terrainData.size = new Vector3(400f, 600f, 400f);
            }
            else
            {
                ground.transform.localScale = new Vector3(200f, 1f, 200f);
                ground.transform.position = new Vector3(spawn.x, spawn.y - 0.5f, spawn.z);
                Add<BoxCollider>(ground);
                Add<MeshRenderer>(ground);
            }
            Child("Respawn", world.transform, "Respawn").transform.position = spawn;
            var spawner = Child("Spawner", world.transform, "spawner");
            spawner.transform.position = spawn;
            Add<Spawner>(spawner).GenderModels = new[] { Prefabs.MalePlayer, Prefabs.FemalePlayer };
            return world;
        }
    }
}
