/*
 * Game modes; Unknown is the default, and Settings starts in ChaosDiddler.
 */
namespace Assets.Scripts.Types
{
    public enum GameMode
    {
        Unknown,
        SingleDiddler,
        ChaosDiddler
    }
}
