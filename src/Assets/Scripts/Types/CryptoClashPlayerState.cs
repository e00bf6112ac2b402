/*
 * A player's role, Diddler or Voter; Unknown is the default value.
 */
namespace Assets.Scripts.Types
{
    public enum CryptoClashPlayerState
    {
        Unknown,
        Diddler,
        Voter
    }
}
