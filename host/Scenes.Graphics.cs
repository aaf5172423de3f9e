// The graphics and utility components where their code implies them: the colour
// effects on the town's main camera and the grass in the town; the rest in the graphics demo
// level, a scene of its own with a main camera, as the assets' demo scenes are.
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        public const int GraphicsLevel = 20;
        /// <summary>The colour effects on the town's main camera, in this order.</summary>
        public static readonly System.Type[] ColourEffects =
        {
            typeof(CC_BleachBypass), typeof(CC_DoubleVision), typeof(CC_FastVignette), typeof(CC_Led),
            typeof(CC_PhotoFilter), typeof(CC_Pixelate), typeof(CC_Posterize), typeof(CC_RGBSplit),
        };
        /// <summary>The effect the demo button spawns.</summary>
        public static GameObject HitEffect;

        /// <summary>Town parts: the colour effects on the main camera, the grass that follows the option.</summary>
        static void AddGraphics(GameObject world, GameObject playerCamera)
        {
            var main = playerCamera.transform.Find("MainCamera").gameObject;
            foreach (var type in ColourEffects)
                ((CC_Base)main.AddComponent(type)).shader = Shader.Find("Colorful/" + type.Name.Substring(3));

            var grass = Child("Grass", world.transform);
            grass.AddComponent<GrassToggle>();
            for (int i = 0; i < 3; i++) Add<MeshRenderer>(Child("GrassPatch" + i, grass.transform));
        }

        static GameObject Thing(string name, Vector3 position, string tag = null)
        {
            var g = Child(name, null, tag);
            g.transform.position = position;
            return g;
        }

        static Material Mat(string name, Texture tex = null)
        {
            var m = new Material(Shader.Find("Standard")) { name = name };
            if (tex != null) m.mainTexture = tex;
            return m;
        }

        static Texture2D Tex(string name, int w, int h, Color c)
        {
            var t = new Texture2D(w, h) { name = name };
            for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) t.SetPixel(x, y, c);
            return t;
        }

        static AnimationClip Clip(Animation a, string name, float length, WrapMode wrap = WrapMode.Default)
        {
            var c = new AnimationClip { name = name, length = length, wrapMode = wrap };
            a.AddClip(c, name);
            return c;
        }

        static void BuildGraphics()
        {
            var holder = Root("GraphicsDemo");
            var h = holder.transform;
            T Put<T>(string name, Vector3 at, string tag = null) where T : Component
            {
                var g = Thing(name, at, tag);
                g.transform.SetParent(h, true);
                return g.AddComponent<T>();
            }

            // The other cameras: the demo camera flies (WASD, Q/E), one follows the windmill, one looks
            // round with the mouse while a move key is held, as MouseLook's setup notes put it: the Watcher
            // turns (LookX) and its child camera tilts (LookY); both read the Player on the Watcher and cInput's axes.
            var fly = Put<FlyCam>("DemoCamera", new Vector3(0f, 2f, -10f), "MainCamera");
            fly.gameObject.AddComponent<Camera>();
            fly.defaultCam = fly.gameObject;
            Put<Setup>("KeySetup", Vector3.zero);
            var watcher = Put<RPGBox.Beings.Player>("Watcher", new Vector3(0f, 1f, -5f)).gameObject;
            watcher.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
            AddCamera(Child("WatcherEye", watcher.transform), false).gameObject.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;

            // The blur plane, the expression picker, the camera asset's tuning panel, the bear demo's labels.
            var blur = Put<MeshRenderer>("BlurPlane", new Vector3(0f, 2f, 0f));
            blur.sharedMaterial = Mat("BlurMaterial");
            blur.gameObject.AddComponent<BlurControl>();
            var frog = Put<MeshRenderer>("Frog", new Vector3(-3f, 0f, 0f));
            frog.sharedMaterial = Mat("Expression1");
            var picker = Put<MaterialChange>("ExpressionPicker", Vector3.zero);
            picker.frog = frog.gameObject;
            picker.mats = new[] { Mat("Expression1"), Mat("Expression2"), Mat("Expression3") };
            var rpg = Put<RPGController>("RPGDemo", new Vector3(-10f, 0f, 0f)).gameObject;
            rpg.AddComponent<RPGMotor>();
            rpg.AddComponent<RPGCamera>().UsedCamera = AddCamera(Child("RPGDemoCamera", rpg.transform), false);
            rpg.AddComponent<DemoGUI>();
            Put<Follow_UI>("BearDemo", Vector3.zero);

            // The click effect: the knight attacks, the effect appears behind it and removes itself.
            var knight = Put<Animation>("Knight", new Vector3(5f, 0f, 0f));
            Clip(knight, "attack", 0.8f);
            Clip(knight, "idle", 1f, WrapMode.Loop);
            knight.playAutomatically = false;
            knight.Play("idle");
            HitEffect = EngineLoop.NewPrefab("HitEffect");
            HitEffect.AddComponent<ParticleSystem>().duration = 1f;
            var button = Put<Button>("EffectButton", new Vector3(5f, 0f, -2f));
            button.gameObject.AddComponent<BoxCollider>();
            button.objectToAnimate = knight.transform;
            button.effectToPlay = HitEffect.transform;

            // A forward ray to a wall, with its marker.
            var caster = Put<RaycastTest>("RayCaster", new Vector3(20f, 1f, 0f));
            caster.testSphere = Put<Transform>("TestSphere", new Vector3(20f, 1f, 0f));
            Put<BoxCollider>("RayTarget", new Vector3(20f, 1f, 10f)).transform.localScale = new Vector3(4f, 4f, 1f);

            // A tiled texture, rotators, a billboard.
            var water = Put<MeshRenderer>("TiledWater", new Vector3(-20f, 0f, 0f));
            water.sharedMaterial = Mat("WaterSheet", Tex("WaterSheet", 4, 4, Color.cyan));
            water.gameObject.AddComponent(typeof(Clip2Tri).Assembly.GetType("AnimateTiledTexture"));   // an internal class
            Put<Rotate>("Windmill", new Vector3(-20f, 0f, 10f)).duration = 4f;
            Put<SmoothFollow>("FollowCamera", new Vector3(-20f, 5f, 0f)).target = h.Find("Windmill");
            Put<BoxCollider>("Turntable", new Vector3(-20f, 0f, 20f)).gameObject.AddComponent<RotateObject>();
            Put<cameraFacingBillboard>("Signpost", new Vector3(3f, 1f, 5f));

            // The shrine: the statue bobs while the chest is there.
            var statue = Put<CapsuleCollider>("GottStatue", new Vector3(30f, 1f, 0f));
            statue.enabled = false;
            statue.gameObject.AddComponent<Rigidbody>().useGravity = false;
            var ring = Put<MeshCollider>("GottRing", new Vector3(30f, 0.2f, 0f));
            ring.enabled = false;
            ring.gameObject.AddComponent<Rigidbody>().useGravity = false;
            var shrine = Put<GottScript>("GottShrine", new Vector3(30f, 0f, 0f));
            shrine.mainStatue = statue.gameObject;
            shrine.mainRing = ring.gameObject;
            shrine.gottChest = Thing("GottChest", new Vector3(30f, 0f, 2f));
            shrine.gottChest.transform.SetParent(h, true);

            // A model fading in: its own mesh and a skinned child, both transparent at first.
            var ghost = Put<MeshRenderer>("Ghost", new Vector3(0f, 0f, 20f));
            ghost.sharedMaterial = Mat("GhostMesh");
            ghost.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
            var ghostBody = Add<SkinnedMeshRenderer>(Child("GhostBody", ghost.transform));
            ghostBody.sharedMaterial = Mat("GhostBody");
            ghostBody.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
            ghost.gameObject.AddComponent<FadeOut>();

            // A character of three skinned parts (the legs untextured) combined into one.
            var character = Thing("Character", Vector3.zero);
            character.transform.SetParent(h, true);
            Part(character.transform, "Head", new Vector3(0f, 1.6f, 0f), Tex("HeadSkin", 8, 8, Color.red));
            Part(character.transform, "Torso", new Vector3(0f, 1f, 0f), Tex("TorsoSkin", 16, 16, Color.green));
            Part(character.transform, "Legs", new Vector3(0f, 0.4f, 0f), null);
            character.AddComponent<SkinnedMeshCombiner>();

            // An NPC's animation settings and a grid-placed prop.
            var villager = Put<AnimationSetter>("Villager", new Vector3(10f, 0f, 10f)).gameObject;
            villager.AddComponent<FightAnimationSetter>();
            var model = Child("VillagerModel", villager.transform);
            var anim = Add<Animator>(model);
            foreach (var p in new[] { "Idle", "Walk", "Run", "Sit", "Casual", "Fight" }) anim.AddParameter(p, AnimatorControllerParameterType.Float);
            anim.AddParameter("Talking", AnimatorControllerParameterType.Bool);
            var talk = Add<manipulateAnimation>(model);
            talk.parameterName = "Talking";
            talk.parameterState = true;
            Put<gridPlacement>("GridTile", new Vector3(10f, 0f, 0f)).currentID = 3;

            // NGUI helpers.
            var ui = Put<UIRootAdjustment>("DemoUI", Vector3.zero).transform;
            var outlined = Label(ui, "OutlinedLabel", "Selected");
            outlined.gameObject.AddComponent<SetUILabelOutline>().activationColor = Color.yellow;
            var input = Add<UIInputExtended>(Child("DemoInput", ui));
            input.gameObject.AddComponent<BoxCollider>();
            input.label = Label(input.transform, "DemoInputLabel");

            // A jukebox kept across loads (one copy only) and an explosion gone when its animation ends.
            var jukebox = Root("Jukebox", "jukebox");
            jukebox.AddComponent<dontDelete>();
            jukebox.AddComponent<DestroyCopies>();
            var boom = Put<DestroyOnFinish>("Explosion", new Vector3(0f, 0f, 5f)).GetComponent<Animation>();
            boom.clip = Clip(boom, "explode", 0.5f);

            holder.SetActive(true);
            jukebox.SetActive(true);
        }

        /// <summary>A skinned part: a quad with its own bone, texture and material.</summary>
        static void Part(Transform parent, string name, Vector3 at, Texture2D tex)
        {
            var g = Child(name, parent);
            g.transform.localPosition = at;
            var mesh = new Mesh { name = name + "Mesh" };
            mesh.vertices = new[] { new Vector3(-0.5f, 0f, 0f), new Vector3(0.5f, 0f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) };
            mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) };
            mesh.SetTriangles(new[] { 0, 2, 1, 0, 3, 2 }, 0);
            mesh.boneWeights = new BoneWeight[4];
            var smr = Add<SkinnedMeshRenderer>(g);
            smr.sharedMesh = mesh;
            smr.bones = new[] { g.transform };
            smr.sharedMaterial = Mat(name + "Material", tex);
        }
    }
}
