// The start: does the host's part for the game scripts. It loads the scene named on the command line
// (default "Menu"), runs frames in real time until stopped, and reads each line typed on standard
// input as a click (see Scenes.Input). Further arguments are the ports of the servers the serverlist
// scene offers.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static readonly ConditionalWeakTable<UnityEngine.UI.Text, string> shown = new ConditionalWeakTable<UnityEngine.UI.Text, string>();

    /// <summary>What a screen would show: each visible text, printed when it changes.</summary>
    static void ShowTexts()
    {
        foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
        {
            if (shown.TryGetValue(text, out string old) && old == text.text) continue;
            shown.AddOrUpdate(text, text.text);
            if (text.text != "") Console.WriteLine("[" + text.name + "] " + text.text);
        }
    }

    public static void Main(string[] args)
    {
        if (args.Length > 1)
        {
            Scenes.Servers = args.Skip(1).ToDictionary(port => "local-" + port, port => Scenes.Address(int.Parse(port)));
        }
        Scenes.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Menu");

        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (true)
        {
            while (lines.TryDequeue(out string line)) Scenes.Input(line);
            Thread.Sleep(30);
            double now = clock.Elapsed.TotalSeconds;
            EngineHost.Frame((float)(now - last));
            last = now;
            ShowTexts();
        }
    }
}
