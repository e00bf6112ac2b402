/*
 * Runs the turn loop. At start it spawns one controller per input source, each with a fresh Guid,
 * and routes that controller's button and D-pad events here. A player and its cursor are created
 * lazily on a controller's first press. A timer in Update passes the Diddler role to the next
 * player in Guid-string order; NewTurn marks every other player Voter and leaves exactly one
 * Diddler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Scripts;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Types;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public int numberOfRounds = 10;
    public float turnTimerInitial = 10f;
    /// <summary>
    /// Keyed by the controller's PlayerId, so each controller maps to at most one player.
    /// </summary>
    Dictionary<Guid, ICryptoClashPlayer> _CryptoClashPlayers = new Dictionary<Guid, ICryptoClashPlayer>();
    public XBoxController controllerPrefab;
    public DiddleCursor cursorPrefab;
    List<IXBoxController> xboxControllListeners = new List<IXBoxController>();

    int roundsTaken = 0;
    float turnTimer = 0;

    void AddCryptoClashPlayerIfNeeded(IXBoxController inputController)
    {
        if (!_CryptoClashPlayers.ContainsKey(inputController.PlayerId))
        {
            var diddleCursorInstance = Instantiate(cursorPrefab);
            // The player reuses the controller's Guid as both its id and its display name, and
            // starts in the Unknown state.
            var cryptoClashPlayer = new CryptoClashPlayer(inputController.PlayerId, diddleCursorInstance, inputController, CryptoClashPlayerState.Unknown, inputController.PlayerId.ToString());
            diddleCursorInstance.player = cryptoClashPlayer;
            // New cursors start out of turn, so they cannot rotate nodes until NewTurn picks them;
            // only the first player's cursor starts in turn, as that player starts as the Diddler.
            diddleCursorInstance.EndTurn();
            _CryptoClashPlayers.Add(inputController.PlayerId, cryptoClashPlayer);
            if (_CryptoClashPlayers.Count == 1)
            {
                cryptoClashPlayer.PlayerState = CryptoClashPlayerState.Diddler;
                diddleCursorInstance.StartTurn();
            }
        }
    }

    void ButtonPress(IXBoxController source, InputSource sourceOfInput, XBoxButton button)
    {
        AddCryptoClashPlayerIfNeeded(source);
        // This lookup cannot miss, because the call above adds the player when it is absent.
        var cryptoClashPlayer = _CryptoClashPlayers[source.PlayerId];

        var diddleCursor = cryptoClashPlayer.DiddlerCursorController;
        switch (button)
        {
            // A, B, X and Y do nothing; only the shoulder buttons act, rotating whatever lies
            // under the cursor.
            case XBoxButton.A:
                break;
            case XBoxButton.B:
                break;
            case XBoxButton.X:
                break;
            case XBoxButton.Y:
                break;
            case XBoxButton.LB:
                diddleCursor.RotateLeft();
                break;
            case XBoxButton.RB:
                diddleCursor.RotateRight();
                break;
        }
    }

    void DPadButtonPress(IXBoxController source, InputSource sourceOfInput, XBoxDPadButton button)
    {
        AddCryptoClashPlayerIfNeeded(source);
        var cryptoClashPlayer = _CryptoClashPlayers[source.PlayerId];
        var diddleCursor = cryptoClashPlayer.DiddlerCursorController;
        switch (button)
        {
            case XBoxDPadButton.Down:
                diddleCursor.MoveDown();
                break;
            case XBoxDPadButton.Left:
                diddleCursor.MoveLeft();
                break;
            case XBoxDPadButton.Right:
                diddleCursor.MoveRight();
                break;
            case XBoxDPadButton.Up:
                diddleCursor.MoveUp();
                break;
        }
    }

    ICryptoClashPlayer GetActivePlayer()
    {      
        return _CryptoClashPlayers.Values.Where(p => p.PlayerState == CryptoClashPlayerState.Diddler).FirstOrDefault();
    }

    ICryptoClashPlayer GetNextActivePlayer(ICryptoClashPlayer currentActivePlayer)
    {
        if (currentActivePlayer == null)
        {
            return null;
        }
        // Picks the player whose Guid string sorts just after the current one; for example, with
        // ids beginning 2, 7 and c and the current id beginning 7, it returns the one beginning c.
        var nextActivePlayer = _CryptoClashPlayers.Values.OrderBy(p => p.PlayerId.ToString()).Where(p => string.Compare(p.PlayerId.ToString(), currentActivePlayer.PlayerId.ToString()) > 0).FirstOrDefault();
        if (nextActivePlayer != null)
        {
            return nextActivePlayer;
        }
        // Past the last id it wraps to the first player in Guid ordering.
        return _CryptoClashPlayers.Values.OrderBy(p => p.PlayerId).FirstOrDefault();
    }

    void NewTurn()
    {
        var currentActivePlayer = GetActivePlayer();
        if (currentActivePlayer == null)
        {
            return;
        }

        var nextActivePlayer = GetNextActivePlayer(currentActivePlayer);
        if (nextActivePlayer == null)
        {
            return;
        }

        // Every player, the outgoing Diddler included, is reset to Voter with its cursor out of
        // turn before one player is promoted below.
        foreach (var player in _CryptoClashPlayers.Values)
        {
            player.PlayerState = CryptoClashPlayerState.Voter;
            player.DiddlerCursorController.EndTurn();
        }
        var first = _CryptoClashPlayers.Values.First();

        // A round is counted each time the role returns to the player the dictionary enumerates
        // first; once roundsTaken reaches numberOfRounds, each further wrap is only logged.
        if (nextActivePlayer == first)
        {
            roundsTaken++;
            if (roundsTaken >= numberOfRounds)
            {
                Debug.Log(String.Format("Round {0}", roundsTaken));
            }
        }

        nextActivePlayer.PlayerState = CryptoClashPlayerState.Diddler;
        nextActivePlayer.DiddlerCursorController.StartTurn();
        Debug.Log(String.Format("Active PlayerId {0}", nextActivePlayer.PlayerId));
    }

    void ResetGame()
    {
        foreach (var player in _CryptoClashPlayers.Values)
        {
            player.PlayerState = CryptoClashPlayerState.Unknown;
        }

        // With no players yet, as when Start calls this before any press, nothing is promoted and
        // NewTurn returns early; otherwise NewTurn moves the role from this first player on to the
        // next.
        var first = _CryptoClashPlayers.Values.FirstOrDefault();
        if (first != null)
            first.PlayerState = CryptoClashPlayerState.Diddler;
        NewTurn();
    }

    void Start()
    {
        // Creates one controller per InputSource value other than Unknown, attaching the listeners
        // before the source is set.
        var allSources = Enum.GetValues(typeof(InputSource))
            .Cast<InputSource>()
            .Where(p => p != InputSource.Unknown)
            .ToArray();

        foreach (var src in allSources)
        {
            XBoxController controller = Instantiate(controllerPrefab);
            controller.PlayerId = Guid.NewGuid();
            controller.XBoxButtonDown.AddListener(ButtonPress);
            controller.XBoxDPadButtonDown.AddListener(DPadButtonPress);
            controller.SourceOfInput = src;
        }
        ResetGame();
    }

    void Update()
    {
        // The timer starts at 0, so the first Update already calls NewTurn and then rearms it;
        // with turnTimerInitial at 10, the role then moves every 10 seconds.
        turnTimer -= Time.deltaTime;
        if (turnTimer <= 0)
        {
            NewTurn();
            turnTimer = turnTimerInitial;
        }
    }
}
