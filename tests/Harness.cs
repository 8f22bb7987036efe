using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the start's scenes on the engine stand-in and drives its frames.</summary>
public static class Host
{
    /// <summary>
    /// Scenes.Register and the log handler must run only once per process. Otherwise every load
    /// would add another handler, and each log line would be queued more than once.
    /// </summary>
    static bool registered;
    public static readonly ConcurrentQueue<string> Logs = new ConcurrentQueue<string>();

    public static void Load(string scene, int port = 0, Action setup = null)
    {
        if (!registered)
        {
            registered = true;
            Scenes.Register();
            Application.logMessageReceived += (text, stack, type) => Logs.Enqueue(text);
        }
        // Clears the keep-across-loads mark on every object, so nothing a previous test marked is
        // kept by it.
        foreach (GameObject g in EngineHost.objects) g.dontDestroy = false;
        Logs.Clear();
        GameState.mapIdx = -1;
        GameState.randomMap = false;
        GameState.OyunMode = OyunMode.Surf;
        GameState.ServerMapIsim = "r1/l1";
        GameState.ServerScore = 0;
        GameState.internetConnection = true;
        GameState.RemoveAdsActive = false;
        LevelManager.loadedLevel = null;
        TutorialCollusion.LastTrigger = null;
        WebReklamId.randomReklam = null;
        ServerListManager.AutoSelectServer = true;
        ServerListManager.SelectedServerName = "local";
        ServerListManager.SelectedServerAdress = Scenes.Address(port);
        // The setup runs after the resets and before the load, so it can override any default, as
        // the tests do with mapIdx or ServerMapIsim.
        setup?.Invoke();
        SceneManager.LoadScene(scene);
        // LoadScene only queues the load, and this frame carries it out.
        EngineHost.Frame(0.02f);
    }

    /// <summary>Runs frames of dt seconds until the condition holds, for at most 20 s of real time.</summary>
    public static void Until(Func<bool> condition, float dt = 0.05f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            // The limit is measured in real time rather than game time because many conditions
            // wait on the server over the network.
            if (clock.Elapsed.TotalSeconds > 20) throw new TimeoutException("condition not met in 20 s");
            EngineHost.Frame(dt);
            // The short sleep gives the socket threads time between frames.
            Thread.Sleep(5);
        }
    }

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public static void For(float seconds, float dt = 0.05f)
    {
        // The time is game time, so one second at the default dt is about 20 frames. Until's 20 s
        // real-time limit still applies.
        float end = Time.time + seconds;
        Until(() => Time.time >= end, dt);
    }

    public static bool Logged(string part) { return Logs.Any(l => l.Contains(part)); }

    public static T Find<T>(string name) where T : Component
    {
        // The tests use this to reach objects that are inactive, such as hidden PnlOnlineSay
        // panels. First throws if no object has the name.
        return Resources.FindObjectsOfTypeAll<T>().First(c => c.name == name);
    }
}

/// <summary>The game server stand-in on a free port of its own, stopped at the end.</summary>
public class ServerFixture : IDisposable
{
    public readonly int Port;
    readonly Process process;

    public static int FreePort()
    {
        // Port 0 makes the system choose a free port. The listener is stopped so the server can
        // bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    public ServerFixture()
    {
        Port = FreePort();
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "server"))) dir = Path.GetDirectoryName(dir);
        process = Process.Start(new ProcessStartInfo("node", "server.js " + Port)
        {
            WorkingDirectory = Path.Combine(dir, "stubs", "server"),
            RedirectStandardOutput = true,
            Environment = { ["ROOM_LIMIT"] = "2" },
        });
        // Blocks until the server's first output line, so no test connects before the server is
        // listening.
        if (!process.StandardOutput.ReadLine().Contains("listening")) throw new Exception("server stand-in did not start");
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}

/// <summary>A second player: a plain socket.io client that the test drives.</summary>
public class Peer : IDisposable
{
    readonly SocketIOClient.SocketIO client;
    public readonly ConcurrentQueue<(string name, JsonElement data)> Got = new ConcurrentQueue<(string, JsonElement)>();

    public Peer(int port)
    {
        client = new SocketIOClient.SocketIO(new Uri("http://127.0.0.1:" + port), new SocketIOClient.SocketIOOptions
        {
            Path = "/socket.io",
            Transport = SocketIOClient.Common.TransportProtocol.WebSocket
        });
        client.OnAny((name, ctx) =>
        {
            JsonElement data = default;
            // Events with no payload make GetValue throw; they are still recorded, with a default
            // JsonElement.
            try { data = ctx.GetValue<JsonElement>(0); } catch (Exception) { }
            Got.Enqueue((name, data));
            return System.Threading.Tasks.Task.CompletedTask;
        });
        // Waits for the connection, so a Peer can emit as soon as it is constructed.
        client.ConnectAsync().Wait();
    }

    public string Id { get { return client.Id; } }

    public void Emit(string name, object data) { client.EmitAsync(name, new object[] { JsonSerializer.SerializeToElement(data) }).Wait(); }

    public bool Has(string name, Func<JsonElement, bool> test = null)
    {
        // The queue is never cleared, so events received at any time since the Peer connected
        // count.
        return Got.Any(g => g.name == name && (test == null || test(g.data)));
    }

    public void Dispose() { client.DisconnectAsync().Wait(); client.Dispose(); }
}
