// The start: does Unity's part for the game (scene, frame loop, taps) and starts the server stand-in.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var session = new Session(System.IO.Path.GetFullPath("data"));
        var lines = new BlockingCollection<string>();
        // Console input is read on a background thread into the queue, so the frame loop keeps
        // stepping while no line has come. When input ends, a queued "quit" ends the loop.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (!EngineLoop.QuitRequested)
        {
            double now = clock.Elapsed.TotalSeconds;
            session.Step((float)(now - last));
            last = now;
            // A "wait N" line holds later lines back for N stopwatch seconds while frames keep
            // running. For example, "wait 2" taken at 10 s lets the next line run at 12 s or
            // later.
            if (now >= waitUntil && lines.TryTake(out string line))
            {
                string[] words = line.Trim().Split(' ', 2);
                if (words[0] == "wait") waitUntil = now + double.Parse(words[1]);
                else if (words[0] == "quit") break;
                else Console.WriteLine(session.Run(line));
            }
            Thread.Sleep(15);
        }
        session.Dispose();
    }
}
