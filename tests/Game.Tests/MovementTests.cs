// The key map and key dispatch, locomotion (jump, roll, sit, walk, falls, the terrain
// wrap), the orbit camera, window hotkeys, the options menu and its toggles, links, screenshot and
// the position line, behind the gate (World.EnterWorld does what a good login does).
using System;
using System.IO;
using System.Linq;
using GameHost;
using RPGBox.Beings;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Most tests enter the world under their own player name. Dispose disconnects after each test,
    /// so the next one starts without a live connection.
    /// </summary>
    public class MovementTests : IDisposable
    {
        public void Dispose()
        {
            // This is guarded because a test can end before any network controller exists.
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        /// <summary>
        /// Both properties are looked up on every access, so they follow the new player after
        /// re-entering. They need a main player to exist.
        /// </summary>
        static LocomotionController Loco => GOD.mainPlayer.GetComponent<LocomotionController>();
        static Animator Anim => GOD.mainPlayer.GetComponentInChildren<Animator>();

        /// <summary>In the world with the player standing still on the ground.</summary>
        static GameObject Enter(string name)
        {
            // World.EnterWorld gets past the key gate. Waiting until the player is grounded means
            // movement is measured from rest.
            var player = World.EnterWorld(name);
            Assert.True(World.Until(() => Loco.IsGrounded()));
            return player;
        }

        [Fact]
        public void KeyStatesFireOnHoldPressAndRelease_NotWhileTyping()
        {
            World.LoginScreen();
            var input = GOD.InputHolder;
            int click = 0, down = 0, up = 0;
            // Click fires on every frame the key is held, Down once on press, and Up once on
            // release.
            input.Add("Map", () => click++, KeyState.Click);              // M
            input.Add("Get Position", () => down++, KeyState.Down);       // BackQuote
            input.Add("Cycle Left", () => up++, KeyState.Up);             // Q
            World.Run("hold M", "hold BackQuote", "hold Q", "wait 0.3");
            Assert.Equal(12, click);                                     // each frame it was held
            // BackQuote stayed held, yet Down fired only once. Up has not fired at all before the
            // release.
            Assert.Equal(1, down);
            Assert.Equal(0, up);
            World.Run("release Q");
            Assert.Equal(1, up);
            World.Run("release M", "release BackQuote");

            // The key map: the axes from W/A/S/D and the arrows.
            Input.Hold(KeyCode.W); Input.Hold(KeyCode.LeftArrow);
            // Input.Hold sets the key state without running a frame, so GetAxisRaw reads it at
            // once. In this key map W gives -1 on Vertical.
            Assert.Equal(-1f, cInput.GetAxisRaw("Vertical"));
            Assert.Equal(-1f, cInput.GetAxisRaw("Horizontal"));
            Input.Release(KeyCode.W); Input.Release(KeyCode.LeftArrow);

            // Typing into an input: no key acts.
            var chat = new GameObject("ChatInput");
            chat.AddComponent<UIInput>();
            // Selecting an object that has a UIInput counts as typing, so these keys reach no
            // registered action and the counts stay at 1. The selection is cleared afterwards, or
            // later tests would get no key input.
            UICamera.selectedObject = chat;
            World.Run("key BackQuote", "key Q");
            Assert.Equal(1, down);
            Assert.Equal(1, up);
            UICamera.selectedObject = null;
        }

        [Fact]
        public void HoldingWMovesForwardAndF8ShowsThePosition()
        {
            var player = Enter("m3");
            var camera = GameObject.FindWithTag("MainCamera").transform;
            var start = player.transform.position;
            // The camera's forward is flattened onto the ground plane, so distance is measured
            // along the walking direction only.
            var forward = camera.forward; forward.y = 0; forward = forward.normalized;

            World.Run("hold W", "wait 1");
            Assert.Equal(1f, Anim.GetFloat("Vertical"));                   // AnimationController drives the Animator
            Assert.Equal(1f, Anim.GetFloat("MoveType"));
            World.Run("release W", "wait 0.3");
            var moved = player.transform.position - start;
            // One second held plus 0.3 s to stop, at up to 2.5 units a second, must give between
            // 1.5 and 3 units forward.
            Assert.InRange(Vector3.Dot(moved, forward), 1.5f, 3f);       // up to 2.5 units a second
            Assert.Equal(start.y, player.transform.position.y, 3);       // stays on the ground

            // F8 is held across several frames but must still write only one line.
            World.Run("hold F8", "wait 0.2", "release F8");                // one line a press
            // The groups capture X, Y and Z from the chat text. Z stops at the first '['. Values
            // are compared to one decimal place.
            var lines = System.Text.RegularExpressions.Regex.Matches(GOD.guiHolder.chatLabel.text, @"Loc#: 0 X:   (\S+) Y:   (\S+) Z:   ([^\[]+)");
            Assert.True(lines.Count == 1, GOD.guiHolder.chatLabel.text);
            var line = lines[0];
            Assert.Equal(player.transform.position.z, float.Parse(line.Groups[3].Value), 1);
            Assert.Equal(player.transform.position.x, float.Parse(line.Groups[1].Value), 1);
        }

        [Fact]
        public void AfterAWarpTheMainCameraComesAlongAndWStillMoves()
        {
            var player = Enter("m3w");
            GOD.warpHolder.CurrentLocation = 0;                               // the field, as its gate's warp button does
            Commands.InFrame(() => GOD.warpHolder.InitializeWarp(false));
            // Waits until both the field has loaded and the CharacterController is enabled again,
            // so the walk can be measured.
            Assert.True(World.Until(() => Application.loadedLevel == Scenes.FieldLevel && player.GetComponent<CharacterController>().enabled));
            Assert.NotNull(GameObject.FindWithTag("MainCamera"));             // unparented by the orbit camera, still kept
            var start = player.transform.position;
            World.Run("hold W", "wait 1", "release W");
            Assert.True(Vector3.Distance(start, player.transform.position) > 1.5f);
        }

        [Fact]
        public void JumpRollSitAndWalk()
        {
            var player = Enter("m4");
            float ground = player.transform.position.y;

            World.Run("key Space");
            // Space puts the Animator into the jump state within the same key command.
            Assert.True(Anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.jump"));
            // The player must rise more than 0.3 within one second, then land within two seconds
            // back at the recorded height.
            Assert.True(World.Until(() => player.transform.position.y > ground + 0.3f, 1));
            Assert.True(World.Until(() => Loco.IsGrounded() && !Loco.IsJumping(), 2));
            Assert.Equal(ground, player.transform.position.y, 3);

            var rollStart = player.transform.position;
            // LeftShift starts a roll that carries the player more than half a unit in 0.5 s and
            // ends by itself.
            World.Run("key LeftShift", "wait 0.5");
            Assert.True(Loco.IsRolling);
            Assert.True(Vector3.Distance(rollStart, player.transform.position) > 0.5f);
            Assert.True(World.Until(() => !Loco.IsRolling, 1.5f));        // the roll clip's ExitRoll

            // PageDown toggles sitting. Sitting sets the Animator's Sit bool and disables
            // GrounderFBBIK on the body.
            World.Run("key PageDown");
            Assert.True(Loco.Sit);
            Assert.True(World.Until(() => Anim.GetBool("Sit"), 1));
            Assert.False(Loco.myBody.GetComponent<GrounderFBBIK>().enabled);
            World.Run("key PageDown");
            Assert.False(Loco.Sit);

            // Numlock held over several frames toggles walk only once, and a second press turns it
            // off.
            World.Run("hold Numlock", "wait 0.3", "release Numlock");     // one toggle a press
            Assert.True(Anim.GetBool("walk"));
            World.Run("key Numlock");
            Assert.False(Anim.GetBool("walk"));
        }

        [Fact]
        public void AFallCostsAFifthOfMaxHpAMetre()
        {
            var player = Enter("m5");
            var stats = player.GetComponent<Player>().MyStats.statList;
            // With max HP at 1000, a fifth is 200 a metre.
            stats[STATS.MAX_HP] = 1000; stats[STATS.HP] = 1000;
            var p = player.transform.position;

            // The player is dropped from height 3.3. The check below expects 3 × 200 = 600 HP
            // lost, leaving 400, so the fall is charged as three metres.
            Commands.InFrame(() => player.transform.position = new Vector3(p.x, 3.3f, p.z));
            Assert.True(World.Until(() => Anim.GetBool("Falling"), 1));
            // Frames of two fixed steps each, as a slow frame has: the landing is charged once all the same.
            for (int i = 0; i < 90 && !(Loco.IsGrounded() && !Anim.GetBool("Falling")); i++) EngineLoop.Step(2 * Time.fixedDeltaTime);
            World.Run("wait 0.2");
            Assert.Equal(p.y, player.transform.position.y, 3);
            Assert.Equal(1000 - 3 * 200, stats[STATS.HP]);

            // A step down of less than 0.7 is no fall.
            Commands.InFrame(() => player.transform.position = new Vector3(p.x, 0.5f, p.z));
            int hp = stats[STATS.HP];
            World.Run("wait 1");
            // Using >= allows HP to hold or rise, but not to fall.
            Assert.True(stats[STATS.HP] >= hp);
        }

        [Fact]
        public void TheFieldsTerrainWrapsToTheFarSide()
        {
            var player = Enter("m6");
            // Warps to the field level through its gate before the wrap is tested.
            ObjectTests.WarpThroughGate(Scenes.FieldLevel, 1, 1, 1);
            // The field's terrain: 400 square about its spawn (20, 20), so its borders are -180 and 220.
            Commands.InFrame(() => player.transform.position = new Vector3(205f, 0f, 20f));   // within 20 of the east border
            World.Run("wait 0.1");
            // x = 205 lies within 20 of the east border at 220, so it moves to -150, which is 30
            // inside the west border at -180. z and y are kept.
            Assert.Equal(-150f, player.transform.position.x, 1);
            Assert.Equal(20f, player.transform.position.z, 1);
            Assert.Equal(0f, player.transform.position.y, 1);

            Commands.InFrame(() => player.transform.position = new Vector3(20f, 0f, -165f));  // the south border
            World.Run("wait 0.1");
            Assert.Equal(20f, player.transform.position.x, 1);
            // z = -165 lies within 20 of the south border at -180, so it moves to 190, which is 30
            // inside the north border at 220. x is kept.
            Assert.Equal(190f, player.transform.position.z, 1);
        }

        [Fact]
        public void TheOrbitCameraFollowsTheBodyAndTurnsWithTheMouse()
        {
            var player = Enter("m8");
            var camera = GameObject.FindWithTag("MainCamera").transform;
            var body = Loco.myBody;
            World.Run("wait 0.2");
            Assert.False(ManualMouseOrbit.isLocked);
            // The camera stays 0.4 to 0.7 from a point 0.16 above the body.
            Assert.InRange(Vector3.Distance(camera.position, body.position + new Vector3(0f, 0.16f, 0f)), 0.4f, 0.7f);

            float yaw = camera.eulerAngles.y;
            World.Run("mouse 1 0", "wait 0.1");
            // Mathf.Repeat wraps the expected angle into 0 to 360, so a start of 355 is compared
            // against 3.
            Assert.Equal(Mathf.Repeat(yaw + 8f, 360f), camera.eulerAngles.y, 1);   // 8 degrees a unit

            var orbit = camera.GetComponent<ManualMouseOrbit>();
            World.Run("scroll 1", "wait 0.1");                                // one step in: the head view
            // One scroll step in sets firstPersonLock, and one step out clears it.
            Assert.True(orbit.firstPersonLock);
            World.Run("scroll -1", "wait 0.1");
            Assert.False(orbit.firstPersonLock);

            World.Run("hold W", "wait 0.5", "release W");
            // After walking, the camera is back in the same range around the body, so it followed
            // the body.
            Assert.InRange(Vector3.Distance(camera.position, body.position + new Vector3(0f, 0.16f, 0f)), 0.4f, 0.7f);
        }

        [Fact]
        public void TheRpgCameraPansWithTheRightButtonOnlyWhileNoWindowIsOpen()
        {
            Enter("m9");
            var rpg = GOD.mainPlayer.GetComponentInChildren<RPGCamera>();
            Assert.True(rpg.enabled);
            var cam = rpg.UsedCamera.transform;
            World.Run("wait 0.5");                                        // the camera stays Distance from the pivot over its player
            Assert.Equal(rpg.Distance, Vector3.Distance(cam.position, rpg.transform.position + rpg.CameraPivotLocalPosition), 2);
            Assert.InRange(Vector3.Distance(rpg.transform.position, GOD.mainPlayer.transform.position), 0f, 0.1f);
            // Yaw holds the right mouse button, moves one unit, releases, and returns the signed
            // change wrapped into -180 to 180. A turn from 359 to 2 therefore gives 3, not -357.
            float Yaw() { World.Run("hold Mouse1"); float y = cam.eulerAngles.y; World.Run("mouse 1 0", "release Mouse1"); return Mathf.Repeat(cam.eulerAngles.y - y + 180f, 360f) - 180f; }

            Assert.True(Yaw() > 1f);
            World.Run("key I", "wait 0.1");                               // the inventory window stops the pan
            Assert.Equal(0f, Yaw());
            World.Run("key I");
            Assert.True(Yaw() > 1f);
        }

        [Fact]
        public void WindowHotkeysOpenAndCloseButNotWhileTyping()
        {
            World.LoginScreen();                                          // off at the login screen
            var cg = GOD.guiHolder;
            World.Run("key I", "key C", "key F2", "key Escape");
            // At the login screen none of these hotkeys opens anything.
            Assert.False(cg.ShowInventory || cg.showStats || cg.ShowCustomization || cg.showOptionsMenu);

            Enter("m10");
            // GOD.guiHolder is read again after entering the world rather than reusing the
            // login-screen reference.
            cg = GOD.guiHolder;
            World.Run("key I", "wait 0.1");
            Assert.True(cg.InventoryWindow.activeSelf);
            Assert.False(RPGCamera.CanPanCamera);
            World.Run("key I", "key C");
            Assert.False(cg.InventoryWindow.activeSelf);
            Assert.True(RPGCamera.CanPanCamera);
            Assert.True(cg.statWindow.activeSelf);
            World.Run("key C");
            Assert.False(cg.statWindow.activeSelf);
            World.Run("key F2");
            Assert.True(cg.ShowCustomization);
            // F2 closes customization and Escape opens the option selection window.
            World.Run("key F2", "key Escape");
            Assert.False(cg.ShowCustomization);
            Assert.True(cg.optionSelectionWindow.activeSelf);
            // Escape closes the options again. LeftAlt hides the main HUD, and a second LeftAlt
            // shows it.
            World.Run("key Escape", "key LeftAlt");
            Assert.False(cg.optionSelectionWindow.activeSelf);
            Assert.False(cg.primaryHUDGameObject.activeSelf);
            World.Run("key LeftAlt");
            Assert.True(cg.primaryHUDGameObject.activeSelf);

            var chat = new GameObject("ChatInput");
            chat.AddComponent<UIInput>();
            UICamera.selectedObject = chat;
            // While typing, none of these keys changes any window.
            World.Run("key Escape", "key LeftAlt", "key I", "key C");
            Assert.False(cg.optionSelectionWindow.activeSelf);
            Assert.True(cg.primaryHUDGameObject.activeSelf);
            Assert.False(cg.InventoryWindow.activeSelf || cg.statWindow.activeSelf);
            UICamera.selectedObject = null;

            Commands.InFrame(() => cg.turnAllOff());                     // the quest window was closed: it stays so
            Assert.False(cg.showQuest);
        }

        [Fact]
        public void AnOptionTurnedOffStaysOffInTheNextRun()
        {
            Enter("m11");
            var o = GOD.guiHolder.primaryOption;
            Assert.NotNull(o.mCamera);
            // These are the first-run defaults: sound on at full volume and tonemapping enabled.
            Assert.True(o.audioState);                                     // on at the first run
            Assert.Equal(1f, AudioListener.volume);
            Assert.True(o.mCamera.GetComponent<Tonemapping>().enabled);

            World.Run("key Escape", "click OptionsButton");
            Assert.True(o.OptionsHolder.activeSelf);
            Assert.Equal("<< Sound Toggle", o.SoundLabel.text);
            // Sound goes off (volume 0, the label loses "<<"). Mouse invert goes on (its label
            // gains "<<"). Advanced shaders go off, which disables Tonemapping.
            World.Run("click SoundToggle", "click MouseInvertToggle", "click AdvancedShadersToggle");
            Assert.Equal("Sound Toggle", o.SoundLabel.text);
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("<< Y Mouse Invert", o.MouseInvertLabel.text);
            Assert.False(o.mCamera.GetComponent<Tonemapping>().enabled);
            World.Run("click BackButton", "click ResumeButton");              // closing saves
            Assert.False(GOD.guiHolder.optionSelectionWindow.activeSelf);

            GOD.netController.Disconnect();
            // The player re-enters under a new name with the same prefs file, so the saved options
            // must load again.
            Enter("m11b");                                                    // the next run, same prefs file
            o = GOD.guiHolder.primaryOption;
            // The camera and settings are applied some time after entering, so the test waits up
            // to two seconds.
            Assert.True(World.Until(() => o.mCamera != null && AudioListener.volume == 0f, 2));
            Assert.True(o.mCamera.GetComponent<ManualMouseOrbit>().yInverted);
            Assert.False(o.mCamera.GetComponent<Vignetting>().enabled);
            World.Run("key Escape", "click OptionsButton");
            Assert.Equal("Sound Toggle", o.SoundLabel.text);
            Assert.Equal("<< Y Mouse Invert", o.MouseInvertLabel.text);
            // All three toggles are flipped back and saved, so later runs start from the defaults.
            World.Run("click SoundToggle", "click MouseInvertToggle", "click AdvancedShadersToggle", "click BackButton", "click ResumeButton");
        }

        [Fact]
        public void LinksOpenAndF5WritesOneScreenshotAPress()
        {
            Enter("m14");
            // Old screenshots are deleted, so numbering starts again at Screenshot0.
            foreach (var f in Directory.GetFiles(Application.dataPath, "Screenshot*.png")) File.Delete(f);
            World.Run("hold F5", "wait 0.3", "release F5");
            // Holding F5 over several frames writes only one file. The next press writes
            // Screenshot1.
            Assert.Equal(new[] { "Screenshot0.png" }, Directory.GetFiles(Application.dataPath, "Screenshot*.png").Select(Path.GetFileName));
            World.Run("key F5");
            Assert.True(File.Exists(Path.Combine(Application.dataPath, "Screenshot1.png")));
            foreach (var f in Directory.GetFiles(Application.dataPath, "Screenshot*.png")) File.Delete(f);

            var output = Console.Out;
            var log = new StringWriter();
            // OpenURL writes its URL to the console, so the two link clicks must log exactly two
            // lines.
            Console.SetOut(log);
            try { World.Run("key Escape", "click DonateButton", "click ForumsButton"); }
            finally { Console.SetOut(output); }
            Assert.Contains("Application.OpenURL: http", log.ToString());
            Assert.Equal(2, log.ToString().Split("Application.OpenURL").Length - 1);
        }
    }
}
