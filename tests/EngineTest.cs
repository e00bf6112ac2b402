/*
 * Gives every engine test a fresh start. xUnit builds a new instance for each test, so the
 * constructor resets the static stub engine and routes console output into Log, and Dispose
 * restores both. Parallel runs are turned off for the whole assembly because the engine, its
 * scenes and the console are shared static state. The helpers advance fixed 0.02 s frames, hold
 * input for one frame, and wire up nodes, packets and wallets with the prefabs the scripts expect.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, steps frames of 0.02 s and reads what the scripts log.
/// </summary>
public abstract class EngineTest : IDisposable
{
    readonly TextWriter m_Console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected EngineTest()
    {
        Engine.Reset();
        // The stub's Debug.Log writes through the console, so script logs land in Log.
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Console.SetOut(m_Console);
        Engine.Reset();
    }

    protected static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            // At 0.02 s a frame, five frames make the 0.1 s times the flow tests use.
            Engine.Frame(0.02f);
        }
    }

    protected static void StepUntil(Func<bool> done)
    {
        // Capped at 500 frames, 10 s of game time. If done never holds, the final assertion fails
        // instead of looping on.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Step();
        }
        Assert.True(done());
    }

    /// <summary>
    /// Presses a button for one frame, then runs one more.
    /// </summary>
    protected static void Press(string button)
    {
        Input.SetButton(button, true);
        Step();
        Input.SetButton(button, false);
        Step();
    }

    protected static void Pad(string axis, float value)
    {
        Input.SetAxis(axis, value);
        Step();
        Input.SetAxis(axis, 0);
        Step();
    }

    protected static T Make<T>(string name, float x = 0, float y = 0, Transform parent = null) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y);
        // The stub Transform keeps a child's own world position when it is given a parent, so x
        // and y stay world coordinates.
        gameObject.transform.parent = parent;
        return gameObject.AddComponent<T>();
    }

    protected static T[] Live<T>() where T : Component
    {
        return Engine.Live<T>().ToArray();
    }

    protected static T MakeNode<T>(float x, float y, params Transform[] connections) where T : Node, new()
    {
        var node = Make<T>("node", x, y);
        // A collider with the default radius of 0.5 lets the stub's point raycast find the node.
        node.gameObject.AddComponent<CircleCollider2D>();
        node.Connections = connections.ToList();
        node.SpawnTime = 0.1f;
        var packet = Engine.CreatePrefab("packet");
        packet.AddComponent<Packet>();
        Make<SpriteRenderer>("coin", 0, 0, packet.transform);
        node.PacketPrefab = packet.transform;
        node.Output = Engine.CreatePrefab("output");
        node.Output.AddComponent<Output>();
        node.Line = Engine.CreatePrefab("line").AddComponent<LineRenderer>().transform;
        return node;
    }

    protected static Wallet Wallet(string name)
    {
        var wallet = Make<Wallet>(name);
        wallet.ValueLabel = Make<TextMesh>("label", 0, 0, wallet.transform);
        wallet.moneySource = wallet.gameObject.AddComponent<AudioSource>();
        wallet.winnerSource = wallet.gameObject.AddComponent<AudioSource>();
        return wallet;
    }

    protected static Output[] OutputsOf(Node node)
    {
        return node.GetComponentsInChildren<Output>();
    }
}
