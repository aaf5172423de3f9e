// Stand-in game server (public entry for the program and for tests): the web endpoints (WebServer)
// and the SmartFox protocol (SfsServer) on 127.0.0.1, sharing one in-memory account store.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using StandInServer;

/// <summary>The stand-in server: start it with <see cref="Start"/>, stop it with <see cref="Stop"/>.</summary>
public sealed class GameServer
{
    private readonly WebServer web;

    private GameServer(WebServer web, SfsServer sfs, AccountStore store)
    {
        this.web = web;
        Sfs = sfs;
        Store = store;
    }

    public SfsServer Sfs { get; }
    public AccountStore Store { get; }
    public int SfsPort { get { return Sfs.Port; } }

    /// <summary>The base address the WWW stand-in should send to (the GAME_WEB setting).</summary>
    public string WebUrl { get { return "http://127.0.0.1:" + web.Port + "/"; } }

    /// <summary>
    /// Starts both servers. A port of 0 picks a free one. Moderators (is_mod.php) are the names
    /// given, or when none are given, the comma-separated GAME_MODS setting.
    /// </summary>
    public static GameServer Start(int httpPort = 0, int sfsPort = 0, IEnumerable<string> moderators = null)
    {
        var store = new AccountStore(moderators ?? (Environment.GetEnvironmentVariable("GAME_MODS") ?? string.Empty).Split(','));
        var sfs = new SfsServer(sfsPort);
        WebServer web;
        try { web = new WebServer(httpPort == 0 ? FreePort() : httpPort, store); }
        catch (Exception) { sfs.Stop(); throw; }
        return new GameServer(web, sfs, store);
    }

    public void Stop()
    {
        web.Stop();
        Sfs.Stop();
    }

    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
