// The start and the login screen, through the scene host/ builds and the stand-in server.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using GameHost;
using RPGBox.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test opens the login screen through World, acts with scripted input lines, then polls
    /// with World.Until until the GUI or the server's account store reaches the state it expects.
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// This is read again on every access, so after a test rebuilds the login screen it sees
        /// the centralGUI of the new scene and not an earlier one.
        /// </summary>
        static centralGUI Gui => GOD.guiHolder;
        /// <summary>
        /// A null object counts as hidden. activeInHierarchy also treats a window under an inactive
        /// parent as hidden.
        /// </summary>
        static bool Shown(GameObject g) => g != null && g.activeInHierarchy;
        /// <summary>
        /// This is true only while the notification window shows and its label matches exactly, so
        /// a stale or differently worded message fails the check.
        /// </summary>
        static bool Notified(string text) => Shown(Gui.LoginNotificationWindow) && Gui.LoginNotificationLabel.text == text;

        /// <summary>Types a name and password and clicks <paramref name="button"/>.</summary>
        static void Submit(string name, string password, string button)
            => World.Run("type LoginUsernameLabel " + name, "type LoginPasswordInput " + password, "click " + button);

        /// <summary>
        /// Returns everything written to the console while action runs. The previous writer is
        /// restored in finally, so an assertion that fails inside action does not leave console
        /// output redirected for later tests.
        /// </summary>
        static string Captured(Action action)
        {
            var old = Console.Out;
            var log = new StringWriter();
            // TextWriter.Synchronized serialises writes, so output from more than one thread
            // cannot interleave inside the StringWriter.
            Console.SetOut(TextWriter.Synchronized(log));
            try { action(); }
            finally { Console.SetOut(old); }
            return log.ToString();
        }

        [Fact]
        public void BootstrapFillsTheGodHolders()
        {
            // World.LoginScreen runs the startup and brings up the login screen. The GOD statics
            // checked below are filled during that startup.
            World.LoginScreen();
            Assert.NotNull(GOD.systemHolder);
            // Assert.Same requires GOD to hold the very component on the tagged object, not just
            // some instance of the same type.
            Assert.Same(GameObject.FindWithTag("GuiGod").GetComponent<centralGUI>(), GOD.guiHolder);
            Assert.Same(GameObject.FindWithTag("loginAuthorized").GetComponent<NetworkController>(), GOD.netController);
            Assert.NotNull(GOD.ShopHolder);
            Assert.NotNull(GOD.warpHolder);
            Assert.NotNull(GOD.InputHolder);
            // A non-empty item list shows that item data was loaded during startup.
            Assert.NotEmpty(ITEMLIST.AllItems);
        }

        [Fact]
        public void IntroPlaysThenLoadsTheLoginScreen()
        {
            var server = World.Server;
            // The loop is reset and the intro shortened to half a second, so the whole intro can
            // finish inside the 5-second wait below.
            EngineLoop.Reset();
            Scenes.IntroSeconds = 0.5f;
            Scenes.Build();
            // A single frame is enough for the build to land on the intro level with its audio
            // already playing.
            Commands.Frame();
            Assert.Equal(Scenes.IntroLevel, Application.loadedLevel);
            Assert.True(UnityEngine.Object.FindObjectOfType<introScreen>().GetComponent<AudioSource>().isPlaying);
            Assert.True(World.Until(() => Application.loadedLevel == Scenes.TownLevel, 5));
            Assert.Null(UnityEngine.Object.FindObjectOfType<introScreen>());
        }

        [Fact]
        public void LoginScreenShowsItsControlsAndEnterLogsInUnlessConnecting()
        {
            World.LoginScreen();
            string screen = Commands.Screen();
            foreach (var line in new[] { "input LoginUsernameLabel", "input LoginPasswordInput", "button LoginButton", "button RegisterButton", "button ExitButton" })
                Assert.Contains(line, screen);

            // While the connecting window is up, Enter starts no login.
            World.Run("type LoginUsernameLabel s3user", "type LoginPasswordInput wrong");
            // InFrame runs the call inside an engine frame, the way GUI code would run it.
            Commands.InFrame(() => Gui.ActivateConnectingWindow());
            // While the window is up, Enter and a second of waiting must raise no notification.
            // The username must also stay out of PlayerPrefs, where a login attempt stores it.
            World.Run("key Return", "wait 1");
            Assert.False(Shown(Gui.LoginNotificationWindow));
            Assert.NotEqual("s3user", PlayerPrefs.GetString("Username"));

            Commands.InFrame(() => Gui.DeactivateConnectingWindow());
            World.Run("key Return");
            // Once the window is closed, the same Enter key starts a login, and that login fails
            // for these credentials.
            Assert.True(World.Until(() => Notified("Login failed, bad login credentials.")));
            // No exception raised from centralGUI may have been recorded while the key was
            // handled.
            Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("centralGUI"));
        }

        [Fact]
        public void TheLastUsernameIsInTheFieldAtTheNextStart()
        {
            World.LoginScreen();
            // Submitting stores the name. GOD.username is then cleared, so the next start can only
            // find the name in the saved prefs.
            Submit("rememberme", "whatever", "LoginButton");
            GOD.username = null; // a new start begins without it
            World.LoginScreen();
            Assert.Equal("rememberme", Commands.Find<UIInput>("LoginUsernameLabel").GetComponent<UIInput>().value);
            Assert.Equal("rememberme", Gui.GetUsername());
        }

        [Fact]
        public void RegisterRefusesTheDefaultPasswordAndCreatesTheAccount()
        {
            World.LoginScreen();
            // The client refuses the default password before registering, so the store has no
            // entry for the name.
            Submit("s5user", "password", "RegisterButton");
            Assert.True(Notified("Please change the default password."));
            Assert.Null(World.Server.Store.Find("s5user"));

            // The console is captured so the registration's output can be checked for "Success!".
            // The wait ends once the store accepts the new credentials and the connecting window
            // has closed.
            string log = Captured(() =>
            {
                Submit("s5user", "s5secret", "RegisterButton");
                Assert.True(World.Until(() => World.Server.Store.Check("s5user", "s5secret") != null && !Shown(Gui.LoginConnectingWindow)));
            });
            Assert.True(log.Contains("Success!"), log);

            // Registering an existing account ends with the connecting window closed too.
            World.Run("click RegisterButton");
            // The fields still hold the same name, so this registers an account that already
            // exists. The connecting window opens at once and must then close rather than stay up.
            Assert.True(Shown(Gui.LoginConnectingWindow));
            Assert.True(World.Until(() => !Shown(Gui.LoginConnectingWindow)));
        }

        [Fact]
        public void AWrongPasswordSaysBadCredentials()
        {
            World.LoginScreen();
            // The account is created straight in the store, so the password is the only thing
            // wrong.
            World.Server.Store.Create("s6user", "s6secret");
            Submit("s6user", "notit", "LoginButton");
            Assert.True(World.Until(() => Notified("Login failed, bad login credentials.")));
            Assert.False(Shown(Gui.LoginConnectingWindow));
            // A failed login opens neither the connecting window nor the key window.
            Assert.False(Shown(Gui.primaryLogin.AlphaInformationWindow));
        }

        [Fact]
        public void RightLoginStopsAtTheKeyGateAndNeverEntersTheWorld()
        {
            World.LoginScreen();
            var store = World.Server.Store;
            // The stored password is reused if moddy already exists on the shared server;
            // otherwise the account is created. This lets the test run again.
            Submit("moddy", (store.Find("moddy") ?? store.Create("moddy", "modpass")).Password, "LoginButton");
            Assert.True(World.Until(() => Shown(Gui.primaryLogin.AlphaInformationWindow) && !Shown(Gui.LoginConnectingWindow)));
            // IsGm is polled on its own and must become true for this account.
            Assert.True(World.Until(() => Gui.primaryLogin.IsGm));
            // NetworkController.Login would log the guest out at once and spawn the player within seconds.
            Assert.False(World.Until(() => !GOD.netController.IsLoggedIn || GOD.mainPlayer != null, 3));
            Assert.DoesNotContain("moddy", World.Server.Sfs.Users);
        }

        [Fact]
        public void TheLoginAnswerRunsOnTheMainLoopWhereItsErrorsAreSeen()
        {
            World.LoginScreen();
            // Records the test thread's id. ran stays 0 until the callback runs, because managed
            // thread ids are positive.
            int loop = Environment.CurrentManagedThreadId, ran = 0;
            // The callback throws on purpose, so the test can find that exception in
            // EngineLoop.Exceptions, where the loop records errors from the code it runs.
            netGod.login("nobody", "nothing", r => { ran = Environment.CurrentManagedThreadId; throw new InvalidOperationException("answer seen"); });
            Assert.True(World.Until(() => ran != 0));
            // Equal ids show the answer was dispatched onto the loop thread rather than run on
            // another thread.
            Assert.Equal(loop, ran);
            Assert.Contains(EngineLoop.Exceptions, e => e.Message == "answer seen");
        }

        [Fact]
        public void AnUnreachableWebServerEndsTheWaitAndTheReads()
        {
            World.LoginScreen();
            // The shared URL is kept and restored in finally, so later tests use the shared server
            // again.
            string shared = World.Server.WebUrl;
            Environment.SetEnvironmentVariable("GAME_WEB", "http://127.0.0.1:1/");
            try
            {
                // With no web server reachable, each read returns its failure value: -1 for the
                // stat, -1 for the inventory item and 0 for the mail count.
                Assert.Equal((-1, -1, 0), (netGod.getStat("s6down", "s6secret", 1), netGod.getInventoryItem("s6down", "s6secret", 0, 0), netGod.getNumMail("s6down", "s6secret")));
                Submit("s6down", "s6secret", "LoginButton");
                // The login ends as bad credentials and closes the connecting window instead of
                // waiting forever.
                Assert.True(World.Until(() => Notified("Login failed, bad login credentials.") && !Shown(Gui.LoginConnectingWindow)));
                Submit("s5down", "s5secret", "RegisterButton");
                Assert.True(Shown(Gui.LoginConnectingWindow));
                Assert.True(World.Until(() => !Shown(Gui.LoginConnectingWindow)));
            }
            finally { Environment.SetEnvironmentVariable("GAME_WEB", shared); }
        }

        [Fact]
        public void EveryKeyIsInvalidAndTheScreenStaysInKeyMode()
        {
            World.LoginScreen();
            World.Server.Store.Create("s7user", "s7secret");
            Submit("s7user", "s7secret", "LoginButton");
            Assert.True(World.Until(() => Shown(Gui.primaryLogin.AlphaInformationWindow)));
            // Closes the key window, types a key and clicks Register. In key mode, Register checks
            // the key rather than creating an account.
            World.Run("click DisableAlphaWindowButton", "type AlphaKeyInput 00000000-0000-0000-0000-000000000001", "click RegisterButton");
            Assert.True(Notified("Key INVALID!"));
            Assert.False(Shown(Gui.LoginConnectingWindow));
            // The main login panel stays hidden, which shows the screen is still in key mode.
            Assert.False(Shown(Gui.LoginMain));

            // A second try checks the key again rather than registering.
            World.Run("click DeactivateNotificationWindowButton", "click RegisterButton");
            Assert.True(Notified("Key INVALID!"));
            Assert.False(Shown(Gui.LoginConnectingWindow));
        }

        [Fact]
        public void UsersOnlineCountsTheConnectedPrograms()
        {
            World.LoginScreen();
            // The label has the form "<count> Online". The first count may take up to 5 seconds to
            // arrive.
            Assert.True(World.Until(() => Gui.UsersOnlineLabel.text.EndsWith(" Online"), 5));
            int before = int.Parse(Gui.UsersOnlineLabel.text.Split(' ')[0]);
            // A raw TCP connection to the SFS port counts as one more program without logging in.
            // The label must rise by exactly one while it is open, and using closes it afterwards.
            using (var other = new TcpClient("127.0.0.1", World.Server.SfsPort))
                Assert.True(World.Until(() => Gui.UsersOnlineLabel.text == (before + 1) + " Online", 5));
        }

        [Fact]
        public void ExitEndsTheProgramAndDisconnects()
        {
            World.LoginScreen();
            // The login screen is connected as a guest, and the server lists that guest by name.
            string guest = SmartFoxConnection.Connection.MySelf.Name;
            Assert.Contains(guest, World.Server.Sfs.Users);
            World.Run("click ExitButton");
            // Exit sets QuitRequested instead of ending the test process. The disconnect then
            // shows as the guest leaving the server's user list.
            Assert.True(EngineLoop.QuitRequested);
            Assert.True(World.Until(() => !World.Server.Sfs.Users.Contains(guest), 5));
        }

        [Fact]
        public void StoppingTheServerShowsTheDisconnectWindow()
        {
            var shared = World.Server;
            var own = GameServer.Start(0, 0);
            // Both variables must be set before World.LoginScreen, so the game connects to this
            // private server. Stopping it then cannot disturb the shared one.
            Environment.SetEnvironmentVariable("GAME_WEB", own.WebUrl);
            Environment.SetEnvironmentVariable("GAME_SFS_PORT", own.SfsPort.ToString());
            try
            {
                World.LoginScreen();
                own.Store.Create("s10user", "s10secret");
                // Logs in straight through NetworkController with credentials placed on GOD,
                // skipping the key gate that the login button stops at.
                Commands.InFrame(() => { GOD.username = "s10user"; GOD.password = "s10secret"; GOD.netController.Login(); });
                Assert.True(World.Until(() => GOD.mainPlayer != null, 20));
                own.Stop();
                Assert.True(World.Until(() => Shown(Gui.DisconnectWindow), 5));
                // ReloadLevel rebuilds the login scene. Gui is read afresh and null-checked
                // because the old GUI goes away.
                World.Run("click ReloadLevelButton");
                Assert.True(World.Until(() => Gui != null && Shown(Gui.LoginMain) && !Shown(Gui.DisconnectWindow), 5));
            }
            finally
            {
                // Stop is called here as well, so the server ends even when an assertion above
                // failed first.
                own.Stop();
                Environment.SetEnvironmentVariable("GAME_WEB", shared.WebUrl);
                Environment.SetEnvironmentVariable("GAME_SFS_PORT", shared.SfsPort.ToString());
            }
        }

        [Fact]
        public void ALoginErrorBeforeJoiningClosesTheConnectingWindow()
        {
            World.LoginScreen();
            using (var other = new TcpClient("127.0.0.1", World.Server.SfsPort))
            {
                // A second client logs in as s10taken with one newline-ended JSON line, so the
                // name is already taken before the game tries it.
                var line = Encoding.UTF8.GetBytes("{\"op\":\"login\",\"user\":\"s10taken\",\"zone\":\"BasicExamples\"}\n");
                other.GetStream().Write(line, 0, line.Length);
                Assert.True(World.Until(() => World.Server.Sfs.Users.Contains("s10taken"), 5));
                // The game logs in under the taken name with the connecting window up. The error
                // arrives before any join, must close the window and must spawn no player.
                Commands.InFrame(() => { Gui.ActivateConnectingWindow(); GOD.username = "s10taken"; GOD.netController.Login(); });
                Assert.True(World.Until(() => !Shown(Gui.LoginConnectingWindow), 10));
                Assert.True(GOD.mainPlayer == null);
            }
        }
    }
}
