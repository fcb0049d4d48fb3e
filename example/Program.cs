// The host's part: builds the scene, runs the engine's frames at real time with one key a frame
// from standard input, and prints, as the renderer's stand-in, a line for what it would draw.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static class Program
{
    public static Canvas canvas;
    static bool canvasShown;
    static readonly Dictionary<GameObject, Vector2> drawn = new Dictionary<GameObject, Vector2>();

    /// <summary>The scene: a blank placeholder for the disc's art, the canvas, and a DiscGenerator with both set.</summary>
    public static void Scene()
    {
        canvas = new Canvas();
        new DiscGenerator { discPrefab = new GameObject(), canvas = canvas };
    }

    /// <summary>Draws the frame: a line when the canvas shows or hides, and one for each disc that appears or moves; returns how many moved.</summary>
    public static int Draw(TextWriter output)
    {
        if (canvas.enabled != canvasShown)
        {
            canvasShown = canvas.enabled;
            output.WriteLine($"{Engine.time:0.00} s: canvas {(canvasShown ? "shown" : "hidden")}");
        }
        int moved = 0;
        foreach (GameObject disc in Engine.objects)
        {
            Vector2 position = disc.transform.position;
            bool seen = drawn.TryGetValue(disc, out Vector2 last);
            if (seen && last.Equals(position)) { continue; }
            output.WriteLine($"{Engine.time:0.00} s: disc {disc.transform.localScale.x:0.###} wide {(seen ? "moves to" : "appears at")} ({position.x:0.##}, {position.y:0.####})");
            drawn[disc] = position;
            if (seen) { moved++; }
        }
        return moved;
    }

    public static void Main()
    {
        var keys = new BlockingCollection<char>();
        Task.Run(() =>
        {
            for (int c; (c = Console.Read()) != -1;)
            {
                if (c != '\n' && c != '\r') { keys.Add((char)c); }
            }
            keys.CompleteAdding();
        });
        Engine.Load(Scene);
        Stopwatch clock = Stopwatch.StartNew();
        float last = 0;
        while (!keys.IsCompleted || Engine.Running)
        {
            Thread.Sleep(20);
            float now = (float)clock.Elapsed.TotalSeconds;
            Engine.Frame(keys.TryTake(out char key) ? key : '\0', now - last);
            last = now;
            Draw(Console.Out);
        }
    }
}
