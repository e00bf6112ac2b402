/*
 * Describes one player through an id, a name, a role state, an input controller and a
 * DiddleCursor.
 */
using Assets.Scripts.Types;
using System;
namespace Assets.Scripts.Interfaces
{
    public interface ICryptoClashPlayer
    {
        DiddleCursor DiddlerCursorController { get; set; }
        IXBoxController InputController { get; set; }
        Guid PlayerId { get; set; }
        string PlayerName { get; set; }
        CryptoClashPlayerState PlayerState { get; set; }
    }
}
