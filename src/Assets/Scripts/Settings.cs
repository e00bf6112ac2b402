/*
 * Global tunables for the game mode, the delay after a win, the D-pad press threshold, the winning
 * cash total and verbose controller logging.
 */
using Assets.Scripts.Types;
using System;
namespace Assets.Scripts
{
    public static class Settings
    {
        public static GameMode CurrentGameMode = GameMode.ChaosDiddler;
        public static TimeSpan DelayInbetweenWinAndNextScene = new TimeSpan(0, 0, 5);
        public static float DPadButtonTolerance = 0.25f;
        public static float MaxCashForWallet = 100.0f;
        public static bool VerboseXBoxContollerLogging = false;
    }
}
