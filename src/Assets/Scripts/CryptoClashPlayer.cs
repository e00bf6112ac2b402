/*
 * Holds one player's identity, display name, game state, input controller and cursor;
 * GameController builds one per controller the first time that controller sends a button or D-pad
 * press.
 */
using System;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Types;

namespace Assets.Scripts
{
    public class CryptoClashPlayer : ICryptoClashPlayer
    {
        public CryptoClashPlayer(Guid playerId, DiddleCursor diddlerCursorController, IXBoxController inputController, CryptoClashPlayerState playerState, string playerName)
        {
            PlayerId = playerId;
            DiddlerCursorController = diddlerCursorController;
            InputController = inputController;
            PlayerState = playerState;
            PlayerName = playerName;
        }

        public DiddleCursor DiddlerCursorController { get; set; }
        public IXBoxController InputController { get; set; }
        public Guid PlayerId { get; set; }
        public string PlayerName { get; set; }
        public CryptoClashPlayerState PlayerState { get; set; }
        /// <summary>
        /// Reads through to the controller on every access, so InputController must be set before
        /// this is used.
        /// </summary>
        public string ShortControllerPrefix { get { return InputController.SourceOfInputShortString; } }
    }
}
