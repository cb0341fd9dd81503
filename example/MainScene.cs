// The main scene, made in code as the engine would load it from the scene file, which the
// repository does not hold: its objects, their components and serialized fields, with blank
// placeholders for art and sound. With pt, PTManager's scene is added to it. The host taps,
// holds and waits through it, and reads what the screen would show from Status.
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

public class MainScene
{
    /// <summary>
    /// The main pig and its ground share layer 8 and the pt pig and its ground layer 9, so each
    /// pig's whatIsGround mask (1 &lt;&lt; 8 = 256, 1 &lt;&lt; 9 = 512) holds only the bit of its
    /// own ground.
    /// </summary>
    private const int GroundLayer = 8;
    private const int PTGroundLayer = 9;

    /// <summary>
    /// Parent of every object that Add makes when no other parent is given; objects made by Prefab
    /// stay outside it.
    /// </summary>
    private readonly GameObject root = new GameObject("Scene");
    /// <summary>
    /// Objects whose names Status lists while they are active in the hierarchy: each one made by
    /// Screen, plus the tweet button.
    /// </summary>
    private readonly List<GameObject> screens = new List<GameObject>();
    public readonly RunManager Run;
    public readonly GameObject Pig;
    public readonly Transform[] Hoops = new Transform[3];
    public readonly Transform[] BigHoops = new Transform[3];
    public readonly Transform[] FloorTiles = new Transform[4];
    public readonly Transform[] BackTiles = new Transform[4];
    public readonly tk2dTextMesh HoopsPassedText, BestHoopText, FinalHoopText;
    /// <summary>
    /// Keyed by the short names that Tap and the host's click command take, such as "play"; Button
    /// fills it.
    /// </summary>
    public readonly Dictionary<string, tk2dUIItem> Buttons = new Dictionary<string, tk2dUIItem>();
    public readonly GameObject Logo;
    public readonly SpawnPool Particles;
    public readonly Pig PTPig;
    public readonly SpawnPool RingTowers;

    public MainScene(bool pt)
    {
        // Awake is sent only to scripts whose object is active in the hierarchy, so building
        // everything under an inactive root lets Set fill every field before any script wakes;
        // activating the root at the end of the constructor wakes them.
        root.SetActive(false);
        Add("GameManager").AddComponent<GameManager>();
        Add("InputManager").AddComponent<InputManager>();
        Add("SocialManager").AddComponent<Elrorio.SocialManager>();
        Add("API").AddComponent<Elrorio.API>();
        Add("AdManager").AddComponent<Elrorio.AdManager>();

        // The pig rests on the ground at y -4.05; hoops stand between -3.4 and -0.68.
        Pig = MakePig("Pig", -2.5f, 4.5f, 0.5f, 2f, GroundLayer);
        // Three hoops with an opening of 1.6 and three big ones with 2.2, each made inactive at x
        // 10.24.
        for (int i = 0; i < 3; i++)
        {
            Hoops[i] = MakeHoop("Hoop" + (i + 1), 1.6f);
            BigHoops[i] = MakeHoop("BigHoop" + (i + 1), 2.2f);
        }
        // 200 wide and 1 high at y -4.8, so its top is at -4.3, and a pig of size 0.5 resting on
        // it has its centre at -4.05.
        GameObject ground = Add("Ground", 0, -4.8f);
        ground.tag = "Ground";
        ground.layer = GroundLayer;
        Box(ground, 200f, 1f);
        // Tiles fills the public FloorTiles array and returns that same array as Ground's
        // floorTiles field, so the host and the script hold the same transforms.
        Set(ground.AddComponent<Ground>(), "floorTiles", Tiles(FloorTiles, "FloorTile", ground));
        GameObject backdrop = Add("Backdrop");
        Set(backdrop.AddComponent<Backdrop>(), "backTiles", Tiles(BackTiles, "BackTile", backdrop));

        HoopsPassedText = Text("HoopsPassedText", root);
        GameObject startScreen = Screen("StartScreen", root);
        Button("play", "PlayButton", startScreen);
        Button("leaderboard1", "Leaderboard1Button", startScreen);
        GameObject gameOverScreen = Screen("GameOverScreen", root);
        BestHoopText = Text("BestHoopText", gameOverScreen);
        FinalHoopText = Text("FinalHoopText", gameOverScreen);
        Button("replay", "ReplayButton", gameOverScreen);
        Button("leaderboard2", "Leaderboard2Button", gameOverScreen);
        // The tweet button goes into screens too, so Status shows whether it is on screen.
        screens.Add(Button("tweet", "TweetButton", gameOverScreen).gameObject);
        GameObject newHighScore = Screen("NewHighScore", gameOverScreen);
        tk2dSpriteAnimator highScorePig = Add("HighScorePig", 0, 0, newHighScore).AddComponent<tk2dSpriteAnimator>();
        // Hidden after its children are made: they stay active themselves but are not active in
        // the hierarchy, so Status lists none of them and Tap refuses their buttons until the
        // screen is shown.
        gameOverScreen.SetActive(false);

        Run = Add("RunManager").AddComponent<RunManager>();
        // Each name must match an instance field of RunManager, public or private; YouMissed and
        // Tutorial are made here, as screens.
        Set(Run,
            "pig", Pig, "hoops", Hoops, "bigHoops", BigHoops,
            "hoopsPassedText", HoopsPassedText, "bestHoopText", BestHoopText, "finalHoopText", FinalHoopText,
            "ground", ground.GetComponent<Ground>(), "backdrop", backdrop.GetComponent<Backdrop>(),
            "playUIButton", Buttons["play"], "replayUIButton", Buttons["replay"], "tweetUIButton", Buttons["tweet"],
            "leaderboard1UIButton", Buttons["leaderboard1"], "leaderboard2UIButton", Buttons["leaderboard2"],
            "startScreen", startScreen, "gameOverScreen", gameOverScreen, "newHighScore", newHighScore,
            "highScorePig", highScorePig, "youMissedTitle", Screen("YouMissed", gameOverScreen),
            "tutorialGraphic", Screen("Tutorial", root),
            "jumpAudioClip", new AudioClip { name = "jump" }, "hoopAudioClip", new AudioClip { name = "hoop" },
            "hitAudioClip", new AudioClip { name = "hit" }, "cheerAudioClip", new AudioClip { name = "cheer" });

        Logo = Screen("Logo", root);
        Logo.AddComponent<Logo>();
        GameObject sparkle = Prefab("Sparkle");
        Particles = Pool("Particles", sparkle.transform);
        ReallySimpleParticleSpawner spawner = Add("ParticleSpawner", 0, 3).AddComponent<ReallySimpleParticleSpawner>();
        // Must equal the pool's poolName, under which the pool registers itself in
        // PoolManager.Pools when it wakes.
        spawner.poolName = "Particles";
        // The prefab is the particle system on Sparkle, whose transform is the one the pool holds,
        // so each spawn copies the inactive Sparkle object.
        spawner.prefab = sparkle.AddComponent<ParticleSystem>();

        if (pt)
        {
            // Ten times the scale: the pig rests at y -32.5, towers stand between -29 and 0 with
            // rings every 10 below.
            GameObject ptGround = Add("PTGround", 0, -40f);
            ptGround.tag = "Ground";
            ptGround.layer = PTGroundLayer;
            Box(ptGround, 400f, 10f);
            // The ground's top is at -40 + 5 = -35, so the pt pig, 5 high, rests with its centre
            // at -32.5; its gravity scale is 10, against 2 for the main pig.
            PTPig = MakePig("PTPig", 0, -32.5f, 5f, 10f, PTGroundLayer).GetComponent<Pig>();
            GameObject tower = Prefab("PTRingTower");
            for (int i = 0; i < 3; i++)
            {
                // The tower prefab sits at the origin, so its three 4 by 4 ring triggers are at y
                // 0, -10 and -20.
                GameObject ring = Add("Ring", 0, -10f * i, tower);
                Box(ring, 4f, 4f, true);
                ring.AddComponent<Ring>();
            }
            // Spawned towers become children of this pool's object, which is where Status looks
            // for them.
            RingTowers = Pool("RingTowers", tower.transform);
            Set(Add("PTManager").AddComponent<PTManager>(), "pig", PTPig);
        }
        root.SetActive(true);
    }

    private GameObject Add(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        GameObject gameObject = new GameObject(name);
        // Parents first, then places: the position is the parent's world position plus (x, y), so
        // Add("Ring", 0, -10, tower) lands at (0, -10).
        gameObject.transform.parent = (parent ?? root).transform;
        gameObject.transform.position = gameObject.transform.parent.position + new Vector3(x, y, 0);
        return gameObject;
    }

    // Prefabs are not in the scene: they stay inactive, and their pools copy them.
    private static GameObject Prefab(string name)
    {
        // Made without Add, so it has no parent; being inactive, its scripts do not wake, while
        // the copies a pool spawns are activated.
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    private GameObject Screen(string name, GameObject parent)
    {
        GameObject screen = Add(name, 0, 0, parent);
        // Registered so that Status can report it by name.
        screens.Add(screen);
        return screen;
    }

    // The engine sets a script's serialized fields, private ones too, before its Awake.
    private static void Set(object script, params object[] fieldsAndValues)
    {
        // Reads pairs of field name and value; a name with no matching instance field makes
        // GetField return null so the call throws, and an odd count runs past the end of the
        // array.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            script.GetType().GetField((string)fieldsAndValues[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .SetValue(script, fieldsAndValues[i + 1]);
        }
    }

    private static void Box(GameObject gameObject, float width, float height, bool isTrigger = false, float offsetY = 0)
    {
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        // offsetY moves the box's centre away from the object's position, which the hoop barrier
        // uses to put its parts above and below the opening.
        box.offset = new Vector2(0, offsetY);
        box.isTrigger = isTrigger;
    }

    private GameObject MakePig(string name, float x, float y, float size, float gravityScale, int groundLayer)
    {
        GameObject pig = Add(name, x, y);
        pig.AddComponent<tk2dSprite>();
        pig.AddComponent<tk2dSpriteAnimator>();
        pig.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
        Box(pig, size, size);
        // Half the size below the centre, at the bottom edge of the pig's box: for the main pig at
        // y 4.5 with size 0.5, at y 4.25.
        Add("GroundCheck", 0, -size / 2, pig);
        Set(pig.AddComponent<Pig>(), "whatIsGround", new LayerMask { value = 1 << groundLayer });
        return pig;
    }

    // A trigger in the opening, and a barrier whose triggers cover all above and below it, a
    // little wider so that a pig out of line meets the barrier first.
    private Transform MakeHoop(string name, float opening)
    {
        // 10.24 to the right of the root, the same distance as the floor tiles are apart.
        GameObject hoop = Add(name, 10.24f, 0);
        Box(hoop, 0.1f, opening, true);
        GameObject barrier = Add("Barrier", 0, 0, hoop);
        // Each part is 20 high and centred 10 beyond the edge of the opening, so it starts right
        // at that edge: with opening 1.6, the upper part spans 0.8 to 20.8 and the lower part
        // -20.8 to -0.8.
        Box(barrier, 0.3f, 20f, true, opening / 2 + 10f);
        Box(barrier, 0.3f, 20f, true, -opening / 2 - 10f);
        Set(barrier.AddComponent<Barrier>(),
            "upperCrashSprite", Add("UpperCrashSprite", 0, opening / 2, barrier),
            "lowerCrashSprite", Add("LowerCrashSprite", 0, -opening / 2, barrier));
        Set(hoop.AddComponent<Hoop>(), "successStars", Add("SuccessStars", 0, 0, hoop).AddComponent<tk2dSpriteAnimator>());
        // Status lists only hoops that are active themselves, so a new hoop does not show until it
        // is activated.
        hoop.SetActive(false);
        return hoop.transform;
    }

    private Transform[] Tiles(Transform[] tiles, string name, GameObject parent)
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            // Spaced 10.24 apart, starting one width left of the parent: x -10.24, 0, 10.24 and
            // 20.48 for four tiles.
            tiles[i] = Add(name + (i + 1), -10.24f + 10.24f * i, 0, parent).transform;
        }
        return tiles;
    }

    private tk2dTextMesh Text(string name, GameObject parent)
    {
        GameObject text = Add(name, 0, 0, parent);
        // Status reads renderer.enabled on each text, so every text object gets a Renderer.
        text.AddComponent<Renderer>();
        return text.AddComponent<tk2dTextMesh>();
    }

    private tk2dUIItem Button(string item, string name, GameObject parent)
    {
        // Registers the button under its item name; a repeated name replaces the earlier entry.
        return Buttons[item] = Add(name, 0, 0, parent).AddComponent<tk2dUIItem>();
    }

    private SpawnPool Pool(string name, Transform prefab)
    {
        SpawnPool pool = Add(name).AddComponent<SpawnPool>();
        pool.poolName = name;
        pool.prefabs[prefab.name] = prefab;
        return pool;
    }

    /// <summary>A tap on a button; only one on screen can be tapped.</summary>
    public void Tap(string item)
    {
        tk2dUIItem button;
        // An unknown name, or a button not active in the hierarchy, is reported on the console and
        // nothing is clicked.
        if (!Buttons.TryGetValue(item, out button))
        {
            Console.WriteLine("There is no " + item + " button.");
        }
        else if (!button.gameObject.activeInHierarchy)
        {
            Console.WriteLine("The " + item + " button is not on screen.");
        }
        else
        {
            // Runs the button's OnClick handlers at once, outside any frame.
            button.SimulateClick();
        }
    }

    /// <summary>A finger on the screen for that long: Began, Stationary, then Ended.</summary>
    public void Hold(float seconds)
    {
        // Frames are counted at 60 a second, with at least two so that Began and Ended each get
        // one: 0.5 s gives 30 frames (Began, 28 Stationary, Ended), and 0 gives Began then Ended.
        int frames = Math.Max(2, (int)Math.Round(seconds * 60));
        for (int i = 0; i < frames; i++)
        {
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Stationary;
            Input.touches = new[] { new Touch { phase = phase } };
            Engine.Frame();
        }
        // Cleared after the last frame so that later frames see no finger.
        Input.touches = new Touch[0];
    }

    public void Wait(float seconds)
    {
        // Frames are counted at 60 a second and rounded, so 0.004 s runs no frame and 1 s runs 60.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame();
        }
    }

    public string Status()
    {
        List<string> parts = new List<string>();
        // Only screens active in the hierarchy count, so a screen under a hidden parent is left
        // out even though it is active itself.
        parts.Add("on screen: " + string.Join(", ", screens.Where(s => s.activeInHierarchy).Select(s => s.name)));
        foreach (tk2dTextMesh text in new[] { HoopsPassedText, BestHoopText, FinalHoopText })
        {
            // A text counts only when its object is in the active hierarchy and its renderer is
            // enabled, so it is hidden either way.
            if (text.gameObject.activeInHierarchy && text.renderer.enabled)
            {
                parts.Add(text.name + " \"" + text.text + "\"");
            }
        }
        // While the pig's animator plays, the pig is reported as running; otherwise it is reported
        // by the sprite last set, which is empty if none was.
        string sprite = Pig.GetComponent<tk2dSpriteAnimator>().Playing ? "running" : Pig.GetComponent<tk2dSprite>().CurrentSprite;
        parts.Add(Pig.activeInHierarchy ? "pig " + Pig.transform.position + " " + sprite : "pig hidden");
        // Big hoops first, then the small ones, each listed when active itself, whatever its
        // parents.
        parts.Add("hoops: " + string.Join(", ", BigHoops.Concat(Hoops).Where(h => h.gameObject.activeSelf).Select(h => h.name + " " + h.position)));
        // Set only in the pt scene.
        if (PTPig != null)
        {
            parts.Add("pt pig " + PTPig.transform.position + " score \"" + HoopsPassedText.text + "\"");
            // Towers are the pool's child objects that are active; despawned towers are inactive
            // and left out.
            parts.Add("towers: " + string.Join(", ", RingTowers.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.position)));
        }
        return string.Join(" | ", parts);
    }
}
