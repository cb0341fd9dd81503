using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game as the example does, with its own saved settings and its log captured, and
/// quits it at the end of the test.
/// </summary>
public class Launch : IDisposable
{
    public readonly MainScene Scene;
    private readonly StringWriter log = new StringWriter();

    public Launch(bool pt = false, string prefs = null, bool firstFrame = true)
    {
        PlayerPrefs.path = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        FlurryAgent.Instance.Sent.Clear();
        Console.SetOut(log);
        Scene = new MainScene(pt);
        if (firstFrame)
        {
            Engine.Frame();
        }
    }

    public string Log
    {
        get { return log.ToString(); }
    }

    public int Count(string line)
    {
        return Log.Split('\n').Count(l => l.Trim() == line);
    }

    public void Dispose()
    {
        Engine.Quit();
    }

    // Play, the drop-in, and a first hold that clears the tutorial and starts the hoops.
    public void Play()
    {
        Scene.Tap("play");
        Scene.Wait(1);
        Scene.Hold(0.1f);
        Scene.Wait(1);
    }

    // Holds the pig still at that height, as a well-timed jump would bring it there.
    public void Float(float y, float x = -2.5f)
    {
        Scene.Pig.rigidbody2D.gravityScale = 0;
        Scene.Pig.rigidbody2D.velocity = Vector2.zero;
        Scene.Pig.transform.position = new Vector3(x, y, 0);
    }

    // The next hoop to reach the pig, once one has come.
    public Transform NextHoop()
    {
        for (int frame = 0; frame < 100; frame++)
        {
            Transform hoop = Scene.BigHoops.Concat(Scene.Hoops).Where(h => h.gameObject.activeSelf && h.position.x > -2.2f).OrderBy(h => h.position.x).FirstOrDefault();
            if (hoop != null)
            {
                return hoop;
            }
            Engine.Frame();
        }
        throw new Exception("no hoop came");
    }

    public bool OnScreen(string name)
    {
        return Scene.Status().Split(" | ")[0].Contains(name);
    }
}
