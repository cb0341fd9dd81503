// The program's start: does the engine's and the device's part for the game's scripts. It loads
// the main scene (with "pt", PTManager's scene too), plays it from commands typed one a line,
// prints a status line after each, and quits at the end of input.
using System;
using System.Globalization;
using UnityEngine;

MainScene scene = new MainScene(args.Length > 0 && args[0] == "pt");
Engine.Frame();
Console.WriteLine(scene.Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float seconds = 0;
    bool timed = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
    if (words.Length == 2 && words[0] == "click")
    {
        scene.Tap(words[1]);
    }
    else if (timed && words[0] == "hold")
    {
        scene.Hold(seconds);
    }
    else if (timed && words[0] == "wait")
    {
        scene.Wait(seconds);
    }
    else if (words.Length == 1 && (words[0] == "pause" || words[0] == "resume"))
    {
        Engine.Broadcast("OnApplicationPause", words[0] == "pause");
    }
    else
    {
        Console.WriteLine("Commands: click play|replay|tweet|leaderboard1|leaderboard2, hold S, wait S, pause, resume");
        continue;
    }
    Console.WriteLine(scene.Status());
}
Engine.Quit();
