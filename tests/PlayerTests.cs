/*
 * Tests, in xunit, how key and pad input reaches a GameController built the way the level sets it
 * up: joining players, moving cursors, rotating nodes and passing turns. Game() builds the cursor
 * and controller prefabs and takes one engine step before any input is sent. Cursor() then finds a
 * player's cursor by its label. The tests read the outcome from cursor positions and colours, node
 * outputs, player states and the log.
 */
using System;
using System.Linq;
using Assets;
using Assets.Scripts;
using Assets.Scripts.Types;
using UnityEngine;
using Xunit;

/// <summary>
/// Joining, cursors, rotating and turns, through GameController as the level holds it.
/// </summary>
public class PlayerTests : EngineTest
{
    /// <summary>
    /// The 200 colours differ in their red channel, so Array.IndexOf finds exactly one match for
    /// any cursor's colour.
    /// </summary>
    static readonly Color[] s_Palette = Enumerable.Range(0, 200).Select(i => new Color(i / 200f, 0, 0)).ToArray();

    /// <summary>
    /// The default timer of 100 keeps the turn from passing during a test; the turn tests pass 0.1
    /// so turns change within a few steps.
    /// </summary>
    static GameController Game(float turnTimer = 100)
    {
        var cursor = Engine.CreatePrefab("cursor");
        cursor.AddComponent<SpriteRenderer>();
        cursor.AddComponent<AudioSource>();
        Make<TextMesh>("label", 0, 0, cursor.transform);
        var game = Make<GameController>("game");
        game.cursorPrefab = cursor.AddComponent<DiddleCursor>();
        game.cursorPrefab.playerColors = s_Palette;
        game.cursorPrefab.gridColumns = 2;
        game.cursorPrefab.gridRows = 2;
        game.controllerPrefab = Engine.CreatePrefab("controller").AddComponent<XBoxController>();
        game.turnTimerInitial = turnTimer;
        // The single step lets the controller start before the test sends input.
        Step();
        return game;
    }

    static DiddleCursor Cursor(string prefix)
    {
        // Single throws unless exactly one live cursor's child label equals the input prefix, such
        // as "K1_".
        return Live<DiddleCursor>().Single(c => c.GetComponentInChildren<TextMesh>().text == prefix);
    }

    static Node Router()
    {
        // A node at the origin with outputs a at (3,0) and b at (0,3); the rotation tests check
        // which one is the single output.
        return MakeNode<Node>(0, 0, Make<Transform>("a", 3, 0), Make<Transform>("b", 0, 3));
    }

    static void InSingleDiddlerMode(Action test)
    {
        var mode = Settings.CurrentGameMode;
        Settings.CurrentGameMode = GameMode.SingleDiddler;
        try
        {
            test();
        }
        finally
        {
            // Restoring in finally stops the static mode from leaking into later tests when an
            // assertion fails.
            Settings.CurrentGameMode = mode;
        }
    }

    [Fact]
    public void FirstPressOnASourceJoinsAPlayerWithItsCursor()
    {
        Game();
        Press("K1_BUTTON_A");
        Pad("J2_DPAD_X", -1);
        Press("K1_BUTTON_B");

        // K1 pressed twice, yet there are only two cursors, so a second press on the same source
        // adds none.
        Assert.Equal(2, Live<DiddleCursor>().Length);
        var first = Cursor("K1_");
        var second = Cursor("J2_");
        Assert.Equal(CryptoClashPlayerState.Diddler, first.player.PlayerState);
        Assert.Equal(CryptoClashPlayerState.Unknown, second.player.PlayerState);
        var index = Array.IndexOf(s_Palette, first.GetComponent<SpriteRenderer>().color);
        // The second player to join takes the next palette entry after the first.
        Assert.Equal(s_Palette[index + 1], second.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void DPadMovesTheCursorOneStepAndStopsAtTheGridEdges()
    {
        Game();
        Pad("K2_DPAD_X", 1);
        var cursor = Cursor("K2_");
        Assert.Equal(1, cursor.transform.position.x);
        Pad("K2_DPAD_X", 1);
        Pad("K2_DPAD_X", 1);
        Pad("K2_DPAD_Y", 1);
        Pad("K2_DPAD_Y", 1);
        Pad("K2_DPAD_Y", 1);
        // Three +1 steps from 0 give 1, then 2, then stay at 2, so 2 is the upper edge on each
        // axis.
        Assert.Equal(new Vector3(2, 2, 0), cursor.transform.position);
        Pad("K2_DPAD_X", -1);
        Pad("K2_DPAD_Y", -1);
        Assert.Equal(new Vector3(1, 1, 0), cursor.transform.position);
        Pad("K2_DPAD_X", -1);
        Pad("K2_DPAD_X", -1);
        Pad("K2_DPAD_Y", -1);
        Pad("K2_DPAD_Y", -1);
        Assert.Equal(new Vector3(0, 0, 0), cursor.transform.position);
    }

    [Fact]
    public void BumpersRotateTheNodeUnderTheCursorUnlessItIsNotItsTurnInSingleDiddlerMode()
    {
        var node = Router();
        Game();
        Press("K1_BUTTON_RB");
        Assert.Equal("b", OutputsOf(node).Single().Target.name);
        Press("K1_BUTTON_LB");
        Assert.Equal("a", OutputsOf(node).Single().Target.name);

        InSingleDiddlerMode(() =>
        {
            Press("K2_BUTTON_RB");
            // K2 does not hold the turn, so the output stays a.
            Assert.Equal("a", OutputsOf(node).Single().Target.name);
        });
    }

    [Fact]
    public void TheCursorHoldingTheTurnRotatesInSingleDiddlerMode()
    {
        var node = Router();
        Game(0.1f);
        Press("K1_BUTTON_A");
        InSingleDiddlerMode(() =>
        {
            // The log line shows that a turn has been handed to a player.
            StepUntil(() => Log.ToString().Contains("Active PlayerId"));
            Press("K1_BUTTON_RB");
            Assert.Equal("b", OutputsOf(node).Single().Target.name);
        });
    }

    [Fact]
    public void TheDiddlerRolePassesInPlayerIdOrderAndWraps()
    {
        Game(0.1f);
        Press("K1_BUTTON_A");
        Press("K2_BUTTON_A");
        Press("J1_BUTTON_A");
        var players = Live<DiddleCursor>().Select(c => c.player).OrderBy(p => p.PlayerId.ToString()).ToList();
        // Four turns with three players, so the wrap from the last PlayerId back to the first is
        // checked at least once.
        for (int turn = 0; turn < 4; turn++)
        {
            var diddler = players.Single(p => p.PlayerState == CryptoClashPlayerState.Diddler);
            // For example, with the Diddler at index 2, (2+1) % 3 gives 0.
            var next = players[(players.IndexOf(diddler) + 1) % players.Count];
            StepUntil(() => next.PlayerState == CryptoClashPlayerState.Diddler);
            Assert.Single(players, p => p.PlayerState == CryptoClashPlayerState.Diddler);
            Assert.EndsWith("Active PlayerId " + next.PlayerId, Log.ToString().Trim());
        }
    }
}
