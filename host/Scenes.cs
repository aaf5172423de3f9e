// The scenes as the engine would load them, built in code: level 0 the intro movie, level 2 the login
// screen over the root town (the login joins the world in the same scene), with the objects, tags
// and components the code looks up and the inspector fields its scripts dereference.
using System;
using System.Collections.Generic;
using RPGBox.Items;
using RPGBox.Magic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static partial class Scenes
    {
        public const int IntroLevel = 0;
        /// <summary>The login screen over the root town; systemGod.ReloadLevel loads it by this number.</summary>
        public const int TownLevel = 2;
        /// <summary>Seconds the intro's blank movie plays.</summary>
        public static float IntroSeconds = 2f;

        /// <summary>Registers the levels, prefabs and Resources, then loads <paramref name="level"/>
        /// (the intro by default, which goes on to the town).</summary>
        public static void Build(int level = IntroLevel)
        {
            Register();
            Application.LoadLevel(level);
        }

        /// <summary>Registers the levels, builds the prefabs and registers the Resources without loading.</summary>
        public static void Register()
        {
            EngineLoop.RegisterLevel(IntroLevel, "Intro", BuildIntro);
            EngineLoop.RegisterLevel(TownLevel, "Town", BuildTown);
            EngineLoop.RegisterLevel(FieldLevel, "Field", BuildField);
            EngineLoop.RegisterLevel(DungeonLevel, "Dungeon", BuildDungeon);
            EngineLoop.RegisterLevel(GraphicsLevel, "Graphics", BuildGraphics);
            Prefabs.Build();
            Prefabs.BuildFight();
        }

        // ---- small builders ----

        /// <summary>A scene object named <paramref name="name"/> under <paramref name="parent"/> (or a root).</summary>
        public static GameObject Child(string name, Transform parent, string tag = null)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            if (tag != null) g.tag = tag;
            return g;
        }

        /// <summary>A root object made inactive, so its components wake only once the scene is complete.</summary>
        static GameObject Root(string name, string tag = null, Vector3 position = default)
        {
            var g = Child(name, null, tag);
            g.SetActive(false);
            g.transform.position = position;
            return g;
        }

        static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();

        static UILabel Label(Transform parent, string name, string text = "")
        {
            var l = Add<UILabel>(Child(name, parent));
            l.text = text;
            return l;
        }

        /// <summary>An NGUI button whose onClick calls <paramref name="method"/> on <paramref name="target"/>,
        /// as the inspector wires it (arguments become the delegate's parameters).</summary>
        static UIButton Button(Transform parent, string name, MonoBehaviour target, string method, params EventDelegate.Parameter[] args)
        {
            var g = Child(name, parent);
            Add<BoxCollider>(g);
            var b = Add<UIButton>(g);
            if (target != null) b.onClick.Add(new EventDelegate(target, method) { parameters = args.Length > 0 ? args : null });
            return b;
        }

        static UIInput Input(Transform parent, string name, bool withLabel)
        {
            var g = Child(name, parent);
            Add<BoxCollider>(g);
            var i = Add<UIInput>(g);
            if (withLabel) i.label = Add<UILabel>(g);
            return i;
        }

        static GameObject Window(string name, Transform parent, bool active)
        {
            var g = Child(name, parent);
            Add<UIPanel>(g);
            g.SetActive(active);
            return g;
        }

        static Camera AddCamera(GameObject g, bool enabled)
        {
            var c = Add<Camera>(g);
            c.enabled = enabled;
            return c;
        }

        /// <summary>The image effects the options code toggles on the main and Oculus cameras.</summary>
        static void AddImageEffects(GameObject g)
        {
            Add<DepthOfFieldScatter>(g); Add<ContrastEnhance>(g); Add<Bloom>(g); Add<Vignetting>(g);
            Add<RangedAmbientObscurance>(g); Add<SSAOEffect>(g); Add<AntialiasingAsPostEffect>(g);
            Add<ColorCorrectionCurves>(g); Add<Tonemapping>(g);
            Add<GrayscaleEffect>(g).enabled = false;
        }

        static string Env(string name, string fallback)
        {
            var v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        // ---- level 0: intro ----

        static void BuildIntro()
        {
            var cam = Root("IntroCamera", "MainCamera");
            AddCamera(cam, true);
            Add<AudioSource>(cam);
            var intro = Add<introScreen>(cam);
            intro.mTexture = new MovieTexture(IntroSeconds) { name = "Intro", audioClip = new AudioClip { name = "IntroSound" } };
            intro.black = new Texture2D(1, 1) { name = "Black" };
            intro.loadLevel = TownLevel;
            cam.SetActive(true);
        }

        // ---- level 2: login screen over the root town ----

        public static readonly Vector3 SpawnPoint = new Vector3(0f, 0f, 0f);

        static void BuildTown()
        {
            // World: the root town's ground, its "Respawn" point and the spawner there.
            var world = BuildGround("World", SpawnPoint);
            BuildInfonaut(world.transform);

            var playerCamera = BuildPlayerCamera();
            AddGraphics(world, playerCamera);
            var guiRoot = Root("GuiGod", "GuiGod");
            var cg = Add<centralGUI>(guiRoot);
            var sys = BuildSystem();
            var login = BuildLoginCamera(playerCamera);
            BuildGui(guiRoot, cg, sys, login.GetComponent<LoginController>(), playerCamera);
            BuildTownObjects(world, sys, guiRoot, login, playerCamera);
            BuildMove(cg, sys, playerCamera);
            BuildAdmin(sys, guiRoot.transform, playerCamera);

            // Wake in the order the code needs: systemGod.Awake finds the GUI by tag and the
            // NetworkController (on the login camera) among active objects, so those come first.
            UILayer(guiRoot.transform);
            world.SetActive(true);
            guiRoot.SetActive(true);
            login.SetActive(true);
            sys.SetActive(true);
            BuildShopkeeper(cg);
        }

        /// <summary>The game view's cameras, off until LoginController.SetupGame turns them on.</summary>
        static GameObject BuildPlayerCamera()
        {
            var rig = Root("PlayerCamera", null, new Vector3(0f, 2f, -5f));
            var main = Child("MainCamera", rig.transform, "MainCamera");
            AddCamera(main, false);
            AddImageEffects(main);
            // HeadLook looks at this point in front of the view.
            Child("LookAt", main.transform, "lookAt").transform.localPosition = new Vector3(0f, 0f, 10f);
            foreach (var side in new[] { "OculusCameraLeft", "OculusCameraRight" })
            {
                var o = Child(side, rig.transform, "oculusCamera");
                AddCamera(o, false);
                AddImageEffects(o);
            }
            AddCamera(Child("MinimapCamera", rig.transform, "minimap"), false);
            AddCamera(Child("AdminCamera", rig.transform, "adminCamera"), false);
            return rig;
        }

        /// <summary>The object with systemGod and the components beside it that its Awake reads.</summary>
        static GameObject BuildSystem()
        {
            var sys = Root("GOD", "systemGod");
            Add<Setup>(sys);
            Add<InputManager>(sys);
            var shop = Add<shopData>(sys);
            var warp = Add<warpingGod>(sys);
            Add<questMonitor>(sys);
            Add<flashMail>(sys);
            Add<guildGod>(sys);
            Add<friendslist>(sys);
            var sg = Add<systemGod>(sys);

            sg.ItemList = Prefabs.Catalogue();
            sg.SpellList = Prefabs.Spells();
            sg.ClassWeapons = Prefabs.ClassWeapons();
            sg.IconList = Prefabs.Icons();
            sg.ChestPrefab = Prefabs.Chest; sg.MonsterDamagePrefab = Prefabs.DamageNumber;
            Inspector.Fill(sg, null);

            // A new player's warp keywords: the town's and the field's (the gate's first place). The saved ones
            // replace them (GOD.GetKeywords keeps these over a one-word list).
            warp.xKeywords = new[] { "Aqua", "Verdant" };
            warp.yKeywords = new[] { "Polis", "Meadow" };
            warp.zKeywords = new[] { "Root", "Vale" };
            Inspector.Fill(warp, null);
            foreach (var town in warp.RootTowns)
            {
                town.Name = "Aqua Polis";
                town.SceneNumber = TownLevel;
                town.SpawnPoint = SpawnPoint;
                town.IsRootTown = true;
                town.KeyCombination = new[] { "Aqua", "Polis", "Root" };
            }
            foreach (var c in new MonoBehaviour[] { shop, sys.GetComponent<questMonitor>(), sys.GetComponent<flashMail>(), sys.GetComponent<guildGod>(), sys.GetComponent<friendslist>() })
                Inspector.Fill(c, null);
            return sys;
        }

        /// <summary>The login backdrop camera: LoginController and NetworkController side by side
        /// (tagged "loginAuthorized"), with the effects SetupGame turns off.</summary>
        static GameObject BuildLoginCamera(GameObject playerCamera)
        {
            var cam = Root("LoginCamera", "loginAuthorized", new Vector3(0f, 8f, -20f));
            cam.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
            AddCamera(cam, true);
            Add<AudioListener>(cam);
            Add<GUILayer>(cam);
            Add<DepthOfField34>(cam);
            Add<GlowEffect>(cam);
            var nc = Add<NetworkController>(cam);
            nc.serverName = Env("GAME_SFS_HOST", "127.0.0.1");
            nc.serverPort = int.TryParse(Env("GAME_SFS_PORT", "9933"), out int port) ? port : 9933;
            var lc = Add<LoginController>(cam);
            lc.PlayerCamera = playerCamera;
            // The backdrop pans between these two views.
            var fwd = Child("LoginLookForward", null);
            fwd.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
            var back = Child("LoginLookBackward", null);
            back.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            lc.forwardLookAtObject = fwd;
            lc.backwardLookAtObject = back;
            return cam;
        }

        /// <summary>The NGUI widgets centralGUI and LoginController reference.</summary>
        static void BuildGui(GameObject root, centralGUI cg, GameObject sys, LoginController lc, GameObject playerCamera)
        {
            var t = root.transform;
            var sg = sys.GetComponent<systemGod>();
            var uiCam = Child("UICamera", t, "CameraGod");
            AddCamera(uiCam, true).orthographic = true;
            Add<UICamera>(uiCam);

            cg.primaryLogin = lc;
            cg.PrimaryWarp = sys.GetComponent<warpingGod>();

            // Login screen.
            var loginWindow = Window("LoginWindow", t, true);
            cg.LoginWindow = loginWindow;
            var main = Child("LoginMain", loginWindow.transform);
            cg.LoginMain = main;
            var user = Input(main.transform, "LoginUsernameLabel", true);
            cg.LoginUsernameLabel = user.label;
            cg.LoginUsernameInput = user;
            cg.LoginPasswordInput = Input(main.transform, "LoginPasswordInput", false);
            Button(main.transform, "LoginButton", lc, "Login");
            Button(main.transform, "RegisterButton", lc, "Register");
            Button(main.transform, "ExitButton", lc, "Exit");

            var connecting = Window("LoginConnectingWindow", loginWindow.transform, false);
            Label(connecting.transform, "ConnectingLabel", "Connecting...");
            cg.LoginConnectingWindow = connecting;

            var note = Window("LoginNotificationWindow", loginWindow.transform, false);
            cg.LoginNotificationWindow = note;
            cg.LoginNotificationLabel = Label(note.transform, "LoginNotificationLabel");
            Button(note.transform, "DeactivateNotificationWindowButton", cg, "DeactivateNotificationWindow");

            var alphaInfo = Window("AlphaInformationWindow", loginWindow.transform, false);
            Label(alphaInfo.transform, "AlphaInformationLabel", "This account needs a closed alpha key.");
            Button(alphaInfo.transform, "DisableAlphaWindowButton", lc, "DisableAlphaWindow");
            lc.AlphaInformationWindow = alphaInfo;

            var keyWindow = Window("LoginAlphaKeyWindow", loginWindow.transform, false);
            cg.LoginAlphaKeyWindow = keyWindow;
            Label(keyWindow.transform, "AlphaKeyLabel", "Alpha key:");
            var key = Input(keyWindow.transform, "AlphaKeyInput", true);
            key.onChange.Add(new EventDelegate(lc, "SetAlphaKey") { parameters = new[] { new EventDelegate.Parameter(key, "value") } });
            Button(keyWindow.transform, "RegisterButton", lc, "Register");

            cg.UsersOnlineLabel = Label(t, "UsersOnlineLabel");

            var disconnect = Window("DisconnectWindow", t, false);
            Label(disconnect.transform, "DisconnectLabel", "Disconnected from the server.");
            Button(disconnect.transform, "ReloadLevelButton", sg, "ReloadLevel");
            cg.DisconnectWindow = disconnect;

            // Options menu (Esc) with its exit button; the options code switches the Oculus cameras' effects.
            var options = Window("OptionSelectionWindow", t, false);
            cg.optionSelectionWindow = options;
            Button(options.transform, "ExitGameButton", cg, "ExitGame");
            cg.primaryOption.oCamera = playerCamera.transform.Find("OculusCameraLeft").gameObject;
            cg.primaryOption.oCameraR = playerCamera.transform.Find("OculusCameraRight").gameObject;

            // Chat: the window the game view and the HUD toggle show and hide.
            var chat = Window("Chat", t, true);
            cg.chatGameObject = chat;
            cg.chatLabel = Label(chat.transform, "ChatLabel");
            BuildChat(chat.transform, cg);

            // HUD: bars, texts, experience, eight spell hotkeys, the action bar.
            var hud = Window("HUD", t, false);
            cg.primaryHUDGameObject = hud;
            cg.primaryHUD.healthText = Label(hud.transform, "HealthText");
            cg.primaryHUD.magicText = Label(hud.transform, "MagicText");
            cg.primaryHUD.staminaText = Label(hud.transform, "StaminaText");
            cg.primaryHUD.healthBar = Add<UISprite>(Child("HealthBar", hud.transform));
            cg.primaryHUD.magicBar = Add<UISprite>(Child("MagicBar", hud.transform));
            cg.xpCounter = Label(hud.transform, "XpCounter");
            var bar = Window("ActionBar", t, false);
            cg.actionBarGameObject = bar;
            for (int i = 0; i < cg.hotkeySlots.Length; i++)
            {
                var slot = Child("Hotkey" + (i + 1), bar.transform);
                cg.hotkeySlots[i] = Add<UITexture>(slot);
                Add<BoxCollider>(slot);
                Add<UIButton>(slot);
            }
            var tip = Child("HotkeyTooltip", bar.transform);
            cg.tooltipRootUI = tip.transform;
            cg.tooltipTitleUI = Label(tip.transform, "TooltipTitle");
            cg.tooltipDescriptionUI = Label(tip.transform, "TooltipDescription");
            cg.tooltipDetailsUI = Label(tip.transform, "TooltipDetails");

            // Target health: a panel with the "monsterHealth" label and its "Health" bar.
            var enemyPanel = Child("EnemyHealthPanel", t);
            Add<UIPanel>(enemyPanel).enabled = false;
            var enemy = Child("EnemyHealth", enemyPanel.transform, "monsterHealth");
            Add<UILabel>(enemy);
            Add<UIFollowTarget>(enemy).enabled = false;
            cg.enemyHealth = enemy;
            cg.enemyHealthBar = Add<UISprite>(Child("Health", enemy.transform));

            // Right-click player menu.
            var popupParent = Child("RightClickParent", t);
            cg.RightClickParent = popupParent;
            var popup = Child("RightClickChild", popupParent.transform);
            Add<BoxCollider>(popup);
            var list = Add<UIPopupList>(popup);
            list.items.AddRange(new[] { "Party Invite", "Trade Invite", "Friend Invite" });
            cg.RightClickChild = popup;

            BuildSocial(t, cg);
            BuildPlayers(t, cg);
            BuildItemWindows(t, cg, sg);
            BuildDeathWindow(t, cg);

            // Everything else the inspector would have set: blank widgets of their own.
            // (kept under an inactive holder: nothing shows them until the host wires them for real).
            var widgets = Child("Widgets", t);
            widgets.SetActive(false);
            var lengths = new Dictionary<string, int>
            {
                { "KeywordLabelsA", 3 }, { "KeywordLabelsB", 3 }, { "KeywordLabelsC", 3 },
                { "CustomizationButtons", 11 }, { "CustomizationNextButtons", 11 }, { "CustomizationPreviousButtons", 11 },
                { "CustomizationColorNextButtons", 11 }, { "CustomizationColorPreviousButtons", 11 },
            };
            // mCamera and custCamera are found by tag at run time.
            Inspector.Fill(cg, widgets.transform, lengths, "mCamera", "custCamera");
        }
    }
}
