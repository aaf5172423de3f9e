// What the tests share: one stand-in server in-process on free ports, the settings pointed at it,
// the scenes built by host/ and frames run until a condition holds.
using System;
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class World
    {
        static GameServer server;

        public static GameServer Server
        {
            get
            {
                if (server != null) return server;
                server = GameServer.Start(0, 0, new[] { "moddy" });
                Environment.SetEnvironmentVariable("GAME_WEB", server.WebUrl);
                Environment.SetEnvironmentVariable("GAME_SFS_HOST", "127.0.0.1");
                Environment.SetEnvironmentVariable("GAME_SFS_PORT", server.SfsPort.ToString());
                Environment.SetEnvironmentVariable("GAME_PREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".txt"));
                return server;
            }
        }

        public static StringWriter Output = new StringWriter();

        /// <summary>A fresh start: the intro plays and the login screen is up, connected as a guest.</summary>
        public static void LoginScreen()
        {
            var s = Server;
            EngineLoop.Reset();
            LocomotionController.IsControllable = true;                     // statics as in a new program
            ManualMouseOrbit.released = false;
            ThirdPersonCamera.guiOn = false;
            Output = new StringWriter();
            Commands.Output = Output;
            Scenes.IntroSeconds = 0.1f;
            Scenes.Build();
            Assert.True(Until(() => Application.loadedLevel == Scenes.TownLevel && GOD.netController != null && GOD.netController.IsLoggedIn));
        }

        /// <summary>Behind the closed-alpha gate: does what a good login does (README.md) for a new account.</summary>
        public static GameObject EnterWorld(string name, string password = "secret1")
        {
            LoginScreen();
            Server.Store.Create(name, password);
            Commands.InFrame(() => { GOD.username = name; GOD.password = password; GOD.netController.Login(); });
            netGod.isMod(name, password, gm => GOD.guiHolder.primaryLogin.IsGm = gm);   // beside the login, as LoginController.LoginUpdate asks
            Assert.True(Until(() => GOD.mainPlayer != null, 20), "the player never spawned");
            return GOD.mainPlayer;
        }

        /// <summary>Runs frames until <paramref name="condition"/> holds or the seconds pass.</summary>
        public static bool Until(Func<bool> condition, float seconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                if (condition()) return true;
                Commands.Frame();
            }
            return condition();
        }

        public static void Run(params string[] lines) => Commands.Run(lines);
    }
}
