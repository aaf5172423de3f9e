// The prefabs the scenes and the code instantiate (male and female player, spirit camera, weapons)
// and the inspector data of systemGod (item catalogue, spells,
// class weapons, icons), built in code.
using System.Collections.Generic;
using System.Reflection;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Magic;
using RPGBox.Storage;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Builds in code the prefabs the scenes and the code spawn, plus the data systemGod's
        /// inspector would hold. Build must run first: it makes the spirit camera, then the sword
        /// and shield, then both players, then registers each player's looks and builds the admin
        /// prefabs. Player wires every component onto a player root, lets Inspector.Fill give the
        /// customization controller and Player their unset serialized fields, and then hands the
        /// model and camera rig to MoveParts. Catalogue, Spells, ClassWeapons and Icons make new
        /// arrays and textures on each call, and ClassWeapons reads Sword and Shield, so it needs
        /// Build done.
        /// </summary>
        public static GameObject MalePlayer, FemalePlayer, SpiritCamera, Sword, Shield;

        /// <summary>The customization categories of the player models, in CustomizationController order.</summary>
        public static readonly string[] CustomizationNames = { "Hair", "Face", "Eyes", "Head", "Torso", "Arms", "Hands", "Legs", "Feet", "Back", "Accessory" };

        /// <summary>Player animator parameters: everything the code sets or reads, in one order for
        /// local and remote copies (the network sends them by index).</summary>
        static readonly (string name, AnimatorControllerParameterType type)[] PlayerParameters =
        {
            ("Dead", AnimatorControllerParameterType.Bool), ("Falling", AnimatorControllerParameterType.Bool),
            ("Grounded", AnimatorControllerParameterType.Bool), ("Roll", AnimatorControllerParameterType.Trigger),
            ("Rotate", AnimatorControllerParameterType.Bool), ("Sit", AnimatorControllerParameterType.Bool),
            ("walk", AnimatorControllerParameterType.Bool),
            ("Class", AnimatorControllerParameterType.Float), ("MoveSpeed", AnimatorControllerParameterType.Float),
            ("MoveType", AnimatorControllerParameterType.Float), ("Rotation", AnimatorControllerParameterType.Float),
            ("Strafe", AnimatorControllerParameterType.Float), ("Vertical", AnimatorControllerParameterType.Float),
            ("idleSpeed", AnimatorControllerParameterType.Float), ("Cast Type", AnimatorControllerParameterType.Float),
            ("Direction", AnimatorControllerParameterType.Int),
            ("Atk1", AnimatorControllerParameterType.Trigger), ("Atk2", AnimatorControllerParameterType.Trigger),
            ("Atk3", AnimatorControllerParameterType.Trigger), ("Jump", AnimatorControllerParameterType.Trigger),
            ("Damaged", AnimatorControllerParameterType.Trigger),
            ("Pose", AnimatorControllerParameterType.Float), ("TitansFrenzy", AnimatorControllerParameterType.Trigger),
        };

        public static void Build()
        {
            // Made before the players, because Player copies SpiritCamera into each
            // PlayerController; built later, both players would hold null.
            SpiritCamera = EngineLoop.NewPrefab("SpiritCamera");
            SpiritCamera.AddComponent<Camera>().enabled = false;

            // ClassWeapons and BuildFight read these two statics, so they only hold prefabs once
            // Build has run.
            Sword = Weapon("Sword");
            Shield = Weapon("Shield");
            MalePlayer = Player("MalePlayer");
            FemalePlayer = Player("FemalePlayer");
            // Runs after Player, since it reads the ArmorData options Player made under the model;
            // the folder names are the Resources prefixes the textures get.
            RegisterLooks(MalePlayer, "Male");
            RegisterLooks(FemalePlayer, "Female");
            BuildAdmin();
        }

        /// <summary>
        /// With no texture given, the material gets a fresh 4x4 texture of its own name, so
        /// NewMaterial("Sword") carries a main texture named "Sword".
        /// </summary>
        static Material NewMaterial(string name, Texture tex = null)
        {
            var m = new Material(Shader.Find("Standard")) { name = name };
            m.mainTexture = tex ?? Tex(name);
            return m;
        }

        /// <summary>
        /// Every call makes a new texture; only the name tells them apart, and RegisterLooks
        /// registers option textures under that name.
        /// </summary>
        static Texture2D Tex(string name) => new Texture2D(4, 4) { name = name };

        /// <summary>
        /// The trigger collider lets the weapon overlap bodies instead of pushing them.
        /// </summary>
        static GameObject Weapon(string name)
        {
            var g = EngineLoop.NewPrefab(name);
            g.tag = "weapon";
            g.AddComponent<MeshFilter>();
            g.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial(name);
            g.AddComponent<BoxCollider>().isTrigger = true;
            return g;
        }

        /// <summary>
        /// Shorthand for Scenes.Child with the same arguments, including the optional tag.
        /// </summary>
        static GameObject Part(string name, Transform parent, string tag = null) => Scenes.Child(name, parent, tag);

        /// <summary>A player model: tagged "People" (ApplyPlayer retags the local one "Player"), with the
        /// components Spawner, PlayerController, LocomotionController, CombatController and
        /// NetworkController read, its Animator on the "Model" child, name tags, the camera child, and
        /// an inventory of 100 bag and 12 equipment Items as Unity's serializer gives them.</summary>
        static GameObject Player(string name)
        {
            var root = EngineLoop.NewPrefab(name);
            root.tag = "People";
            var t = root.transform;

            root.AddComponent<CharacterController>();
            root.AddComponent<Rigidbody>();   // Door stills it while warping
            root.AddComponent<loopMe>();
            root.AddComponent<PhotonView>();
            // Kept so Inspector.Fill can fill its unset fields once the rest of the player exists.
            var player = root.AddComponent<Player>();
            var pc = root.AddComponent<PlayerController>();
            root.AddComponent<AnimationController>();
            var loco = root.AddComponent<LocomotionController>();
            var combat = root.AddComponent<CombatController>();
            var cust = root.AddComponent<CustomizationController>();
            root.AddComponent<TradeController>();
            root.AddComponent<RPGBox.Party.PartyController>();
            root.AddComponent<popupMenu>();
            root.AddComponent<SoundController>();
            root.AddComponent<TransformSynchronization>();
            // ApplyPlayer switches these on for the local player only.
            pc.enabled = false;
            loco.enabled = false;

            // Model: the Animator and what sits beside it.
            var model = Part("Model", t);
            // The Animator sits on the "Model" child, not the root; BuildFight and MoveParts look
            // it up there.
            var anim = model.AddComponent<Animator>();
            foreach (var (pname, ptype) in PlayerParameters) anim.AddParameter(pname, ptype);
            anim.AddLayer("Upper Body");
            model.AddComponent<NetworkSyncAnimation>().enabled = false;
            model.AddComponent<headlook>();
            model.AddComponent<RootMotion.FinalIK.FullBodyBipedIK>();
            model.AddComponent<RootMotion.FinalIK.GrounderFBBIK>();
            // LocomotionController turns this child, the one holding the Animator and all parts
            // below.
            loco.myBody = model.transform;

            // Attachment points.
            var slots = new AttachmentSlots
            {
                Head = Part("Head", model.transform),
                Body = Part("Chest", model.transform),
                LeftHand = Part("LeftHand", model.transform),
                RightHand = Part("RightHand", model.transform),
                LeftFoot = Part("LeftFoot", model.transform),
                RightFoot = Part("RightFoot", model.transform),
                Accessory1 = Part("Accessory1", model.transform),
                Accessory2 = Part("Accessory2", model.transform),
            };
            // Only the head slot is lifted, 1.7 above the model's origin; the other slots stay at
            // the origin.
            slots.Head.transform.localPosition = new Vector3(0f, 1.7f, 0f);
            pc.AttachmentPoints = slots;

            // Body mesh (head material 0, body material 1) and the customization parts.
            var body = Part("BodyMesh", model.transform);
            var smr = body.AddComponent<SkinnedMeshRenderer>();
            smr.sharedMaterials = new[] { NewMaterial(name + "Head"), NewMaterial(name + "Body") };
            body.AddComponent<RenderTextureCombiner>();
            cust.BodyMesh = smr;
            cust.BodyTexture = Tex(name + "Skin");
            // Twelve masks, named AlphaMask0 through AlphaMask11.
            cust.AlphaMasks = new Texture2D[12];
            for (int i = 0; i < cust.AlphaMasks.Length; i++) cust.AlphaMasks[i] = Tex("AlphaMask" + i);
            // One entry per category, in CustomizationNames order. Each category gets two options
            // with two textures each: "Hair" gives children "Hair0" and "Hair1", and Hair0's
            // ArmorData holds "Hair0a" and "Hair0b", which RegisterLooks then registers as
            // "Male/Hair0a" and so on.
            cust.myCustomizationOptions = new CustomizationController.CustomizationData[CustomizationNames.Length];
            for (int i = 0; i < CustomizationNames.Length; i++)
            {
                var catRoot = Part(CustomizationNames[i], model.transform);
                for (int j = 0; j < 2; j++)
                {
                    var option = Part(CustomizationNames[i] + j, catRoot.transform);
                    option.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial(CustomizationNames[i] + j);
                    option.AddComponent<ArmorData>().TextureOptions = new[] { Tex(CustomizationNames[i] + j + "a"), Tex(CustomizationNames[i] + j + "b") };
                }
                // Every category starts on option 0 with texture 0.
                cust.myCustomizationOptions[i] = new CustomizationController.CustomizationData
                {
                    CustomizationRoot = catRoot,
                    CustomizationName = CustomizationNames[i],
                    SelectedCustomization = 0,
                    SelectedTexture = 0,
                };
            }
            // Null blanks means unset GameObject and Component fields stay null, while strings,
            // lists and serializable objects get values. Fields set above keep their values, and
            // arrays already made keep their length.
            Inspector.Fill(cust, null);

            // Weapon trail on the right hand, the soul shown on death.
            var trail = Part("WeaponTrail", slots.RightHand.transform);
            // The trail sits under the right-hand slot, so it follows that hand.
            combat._trail = trail.AddComponent<MeleeWeaponTrail>();
            combat.WeaponTrailMaterial = NewMaterial("Trail");
            var soul = Part("Soul", t);
            combat.SoulParticles = soul.AddComponent<ParticleSystem>();
            combat.SoulObject = soul;
            soul.SetActive(false);
            combat.SlashParticleEffect = Part("SlashEffect", slots.RightHand.transform);
            combat.SlashParticleEffect.AddComponent<ParticleSystem>();

            // Name tags: the tag and its shadow copy, mirrored by tagController.
            var tags = Part("NameTags", t);
            tags.transform.localPosition = new Vector3(0f, 2.2f, 0f);
            var tag = Part("NameTag", tags.transform);
            var shadow = Part("NameTagShadow", tags.transform);
            // Both copies get the same two components, so tagController can mirror one onto the
            // other.
            foreach (var g in new[] { tag, shadow }) { g.AddComponent<TextMesh>(); g.AddComponent<MeshRenderer>(); }
            tag.AddComponent<tagController>().copy = shadow;
            pc.TagHolder = tag;
            // Four entries alternating the tag and its shadow, so entries 0 and 2 are the same
            // TextMesh, as are 1 and 3.
            pc.RemoteTags = new[] { tag.GetComponent<TextMesh>(), shadow.GetComponent<TextMesh>(), tag.GetComponent<TextMesh>(), shadow.GetComponent<TextMesh>() };
            pc.SpiritCamera = SpiritCamera;

            // Camera child: the RPG camera (on for the local player) and the creation camera.
            var rig = Part("CameraRig", t);
            rig.AddComponent<RPGCamera>().enabled = false;
            // The third argument tags the creation camera "creationCamera"; it sits 1.5 up and 3
            // along the rig's local z.
            var creation = Part("CreationCamera", rig.transform, "creationCamera");
            creation.transform.localPosition = new Vector3(0f, 1.5f, 3f);
            creation.AddComponent<Camera>().enabled = false;

            // The null blanks leave Player's unset object references for the scene to wire.
            Inspector.Fill(player, null);
            // Must follow the rig's RPGCamera, which MoveParts fetches from the rig to hand it the
            // new camera; called earlier, that lookup would find nothing.
            MoveParts(model, anim, rig);
            return root;
        }

        // ---- systemGod's inspector data ----

        /// <summary>The item catalogue (ITEMLIST.AllItems); the server's inventory rows index it.</summary>
        public static Item[] Catalogue()
        {
            // Only consumables stack; weapons and armour do not.
            Item Make(string name, string description, ITEMTYPE type, ATTACH_SLOT slot, int price)
            {
                var item = new Item(name) { description = description, type = type, equipmentSlot = slot, Price = price };
                item.stacks = type == ITEMTYPE.CONSUMABLE;
                return item;
            }
            // The sword carries "Fire Blast", the name Spells defines and SpellEffects lists.
            var sword = Make("Rusty Sword", "A worn blade.", ITEMTYPE.WEAPON, ATTACH_SLOT.RIGHT_HAND, 50);
            sword.spells.Add("Fire Blast");
            var shirt = Make("Cloth Shirt", "Plain cloth.", ITEMTYPE.ARMOR, ATTACH_SLOT.BODY, 30);
            var potion = Make("Small Potion", "Restores a little health.", ITEMTYPE.CONSUMABLE, ATTACH_SLOT.NONE, 10);
            // The potion's restore amount is its HP stat, 30.
            potion.WeaponStats.statList[STATS.HP] = 30;
            // Index 0 is the sword, 1 the shirt, 2 the potion; GeneralStore copies them into
            // ShopItems by the same index.
            return new[] { sword, shirt, potion };
        }

        /// <summary>
        /// A single spell, of type BLAST, whose name matches the sword's spell.
        /// </summary>
        public static Spell[] Spells() => new[]
        {
            new Spell { name = "Fire Blast", description = "A ball of fire.", type = SPELL_TYPE.BLAST, damage = 10, cost = 10, coolDown = 1f, Icon = Tex("FireBlastIcon") },
        };

        /// <summary>One entry per job: weapon model 0 is the sword, 1 the shield.</summary>
        public static classItems[] ClassWeapons()
        {
            var list = new List<classItems>();
            // One entry for each JOB value; all entries share the same Sword and Shield prefabs
            // but get textures of their own.
            foreach (JOB job in System.Enum.GetValues(typeof(JOB)))
                list.Add(new classItems
                {
                    weaponClass = job,
                    weaponTypes = new[] { Sword, Shield },
                    weaponTyTex = new[]
                    {
                        new classItemsTextures { weaponTypeTextures = new[] { Tex("SwordTexture") } },
                        new classItemsTextures { weaponTypeTextures = new[] { Tex("ShieldTexture") } },
                    },
                });
            return list.ToArray();
        }

        public static IconInformation[] Icons()
        {
            var list = new List<IconInformation>();
            // One icon per ITEMTYPE value, with an empty IconName; its texture is named after the
            // value, so WEAPON gives "WEAPONIcon".
            foreach (ITEMTYPE type in System.Enum.GetValues(typeof(ITEMTYPE)))
                list.Add(new IconInformation { Icon = Tex(type + "Icon"), IconName = "", IconItemType = type });
            return list.ToArray();
        }
    }
}
