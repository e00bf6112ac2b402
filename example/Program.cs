/*
 * Runs the game's scene without a screen. MakeAssets fills the static clips and prefabs, and the
 * scene-0 builder BuildLevel wires nodes, wallets, miners and a wheel from them. Main then drives
 * frames in real time: a background thread queues stdin lines, and the loop takes at most one line
 * per frame, applies it as input, runs Engine.Frame with the measured time and releases that
 * frame's presses. A blank line prints the scene after its frame, and end of input prints it once
 * more, disposes the materials and returns 0.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Assets;
using Assets.Scripts.Types;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: builds the level in code, runs the frame loop in real time, feeds input
/// read from stdin and prints what a screen and speaker would show.
/// </summary>
static class Program
{
    /// <summary>
    /// MakeAssets registers this shader name and BuildLevel asks the factory for a material by the
    /// same name, so both must use this constant.
    /// </summary>
    const string k_MotionShader = "Hidden/Post FX/Motion Vectors";

    static readonly MaterialFactory s_Materials = new MaterialFactory();
    /// <summary>
    /// Filled by MakeAssets before any prefab or wallet reads a clip by name, so a missing key
    /// would throw KeyNotFoundException there.
    /// </summary>
    static readonly Dictionary<string, AudioClip> s_Clips = new Dictionary<string, AudioClip>();
    static XBoxController s_ControllerPrefab;
    static DiddleCursor s_CursorPrefab;
    static GameObject s_PacketPrefab;
    static GameObject s_OutputPrefab;
    static GameObject s_LinePrefab;
    static GameObject s_MusicPrefab;

    static int Main()
    {
        // Must come before the scene load, because BuildLevel reads the prefab and clip fields
        // that MakeAssets fills.
        MakeAssets();
        SceneManager.AddScene(BuildLevel);
        SceneManager.LoadScene(0);

        var lines = new BlockingCollection<string>();
        // Reading stdin on its own thread keeps the frame loop running while no input arrives;
        // CompleteAdding at end of input is what ends the loop.
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        var clock = Stopwatch.StartNew();
        var last = 0.0;
        // IsCompleted turns true only after CompleteAdding and once the queue is empty, so every
        // line read before end of input is still applied.
        while (!lines.IsCompleted)
        {
            string line;
            // One line per frame: lines that arrive faster wait in the queue, and a frame with no
            // line gets no new input.
            var pressed = lines.TryTake(out line) ? Apply(line) : new string[0];
            Thread.Sleep(16);
            // The delta is measured, not fixed: the sleep plus the frame's own work, for example
            // about 0.017 s when Frame takes 1 ms.
            var now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
            // A whitespace-only line has no tokens, so it changes no input and only asks for a
            // print.
            if (line != null && line.Trim().Length == 0)
            {
                Engine.PrintScene(Console.Out);
            }
            // Releasing after the frame makes GetButton true for exactly this frame, and
            // GetButtonUp true during the next one until Engine.Frame clears the released set.
            foreach (var name in pressed)
            {
                Input.SetButton(name, false);
            }
        }
        Engine.PrintScene(Console.Out);
        s_Materials.Dispose();
        return 0;
    }

    /// <summary>
    /// A bare token presses a button or key for one frame, NAME=VALUE holds an axis (or a key, when
    /// not 0). Returns the names pressed for this frame.
    /// </summary>
    static string[] Apply(string line)
    {
        var tokens = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Assignments are applied before bare tokens, so on one line a bare press of a name wins
        // over NAME=0.
        foreach (var token in tokens.Where(t => t.Contains("=")))
        {
            var parts = token.Split('=');
            // Parsed with the invariant culture, so "0.5" works and "0,5" throws.
            var value = float.Parse(parts[1], CultureInfo.InvariantCulture);
            // Only KeyCode names (UpArrow, DownArrow) become held keys: "UpArrow=1" holds it until
            // "UpArrow=0"; any other name, such as "Horizontal=-1", sets an axis.
            if (Enum.GetNames(typeof(KeyCode)).Contains(parts[0]))
            {
                Input.SetButton(parts[0], value != 0);
            }
            else
            {
                Input.SetAxis(parts[0], value);
            }
        }
        var pressed = tokens.Where(t => !t.Contains("=")).ToArray();
        foreach (var name in pressed)
        {
            Input.SetButton(name, true);
        }
        return pressed;
    }

    static void MakeAssets()
    {
        Shader.Register(k_MotionShader);
        // Each entry is name:seconds, for example "loop:32" for a 32-second clip.
        foreach (var clip in new[] { "move:0.1", "rotate:0.2", "coin:0.3", "fanfare:2", "intro:8", "loop:32" })
        {
            var parts = clip.Split(':');
            s_Clips[parts[0]] = new AudioClip(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        // Prefabs are kept out of the scene and are only cloned, so their components never Start
        // or Update themselves.
        s_ControllerPrefab = Engine.CreatePrefab("Controller").AddComponent<XBoxController>();

        var cursor = Engine.CreatePrefab("Cursor");
        cursor.AddComponent<SpriteRenderer>();
        cursor.AddComponent<AudioSource>();
        s_CursorPrefab = cursor.AddComponent<DiddleCursor>();
        s_CursorPrefab.playerColors = new[] { Color.red, Color.green, Color.blue, Color.yellow };
        s_CursorPrefab.moveSound = s_Clips["move"];
        s_CursorPrefab.rotateSound = s_Clips["rotate"];
        // The label child is cloned with the cursor, since Clone copies the whole hierarchy.
        Child(cursor, "Label").AddComponent<TextMesh>();

        s_PacketPrefab = Engine.CreatePrefab("Packet");
        s_PacketPrefab.AddComponent<Packet>();
        Child(s_PacketPrefab, "Coin").AddComponent<SpriteRenderer>();
        s_OutputPrefab = Engine.CreatePrefab("Output");
        s_OutputPrefab.AddComponent<Output>();
        s_LinePrefab = Engine.CreatePrefab("Line");
        s_LinePrefab.AddComponent<LineRenderer>();

        s_MusicPrefab = Engine.CreatePrefab("Music");
        s_MusicPrefab.tag = "Music";
        var music = s_MusicPrefab.AddComponent<MusicManager>();
        music.musicSource1 = s_MusicPrefab.AddComponent<AudioSource>();
        music.musicStart = s_Clips["intro"];
        music.musicLoop = s_Clips["loop"];
    }

    /// <summary>
    /// Scene 0: two miners feed a node that sends the money to one of two wallets; every node stands
    /// on the cursors' grid.
    /// </summary>
    static void BuildLevel()
    {
        // Runs when scene 0 loads; objects made with new GameObject here are live in that scene.
        var game = new GameObject("GameController").AddComponent<GameController>();
        game.controllerPrefab = s_ControllerPrefab;
        game.cursorPrefab = s_CursorPrefab;

        // The wallets are built as arguments, so the node's connections are Wallet A then Wallet
        // B; miners stand at x=2, the node at x=5 and the wallets at x=8.
        var node = AddNode<Node>("Node", 5, 4, Wallet("Wallet A", 8, 2), Wallet("Wallet B", 8, 6));
        Miner("Red miner", 2, 2, CurrencyType.Red, node.transform);
        Miner("Green miner", 2, 6, CurrencyType.Green, node.transform);

        new GameObject("MusicStarter").AddComponent<MusicStarter>().musicFab = s_MusicPrefab;

        var wheel = new GameObject("Wheel");
        wheel.transform.position = new Vector3(0, -2);
        // The Rigidbody is stepped after each FixedUpdate by the engine.
        wheel.AddComponent<Rigidbody>();
        var wheelController = wheel.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 10;
        wheelController.motionVectorRenderer = wheel.AddComponent<Renderer>();
        wheelController.motionVectorRenderer.material = s_Materials.Get(k_MotionShader);
    }

    /// <summary>
    /// Every node shares the same packet, output and line prefabs; the new() constraint is required
    /// by AddComponent.
    /// </summary>
    static T AddNode<T>(string name, float x, float y, params Transform[] connections) where T : Node, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y);
        gameObject.AddComponent<CircleCollider2D>();
        var node = gameObject.AddComponent<T>();
        node.Connections = connections.ToList();
        node.PacketPrefab = s_PacketPrefab.transform;
        node.Output = s_OutputPrefab;
        node.Line = s_LinePrefab.transform;
        return node;
    }

    static void Miner(string name, float x, float y, CurrencyType currency, Transform target)
    {
        var miner = AddNode<Miner>(name, x, y, target);
        miner.GeneratesCurrencyType = currency;
        // A spawn time of 0.5 s for both miners.
        miner.SpawnTime = 0.5f;
        miner.RedColor = Color.red;
        miner.GreenColor = Color.green;
        miner.YellowColor = Color.yellow;
        miner.BlueColor = Color.blue;
        Child(miner.gameObject, "Body").AddComponent<SpriteRenderer>();
        Child(miner.gameObject, "Label").AddComponent<TextMesh>();
    }

    static Transform Wallet(string name, float x, float y)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y);
        var wallet = gameObject.AddComponent<Wallet>();
        wallet.ValueLabel = Child(gameObject, "Value").AddComponent<TextMesh>();
        wallet.moneySource = gameObject.AddComponent<AudioSource>();
        wallet.moneySource.clip = s_Clips["coin"];
        wallet.winnerSource = gameObject.AddComponent<AudioSource>();
        wallet.winnerSource.clip = s_Clips["fanfare"];
        return gameObject.transform;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // The child takes the parent's position before it is parented, so a label or body starts
        // on its owner's spot.
        child.transform.position = parent.transform.position;
        child.transform.parent = parent.transform;
        return child;
    }
}
