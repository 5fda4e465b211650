using Game.Documents;
using TaldeNor.DesignPatterns;

namespace Game
{
    /// <summary>
    /// The race being run. The race itself, which is not in this code, sets the race and the
    /// player's result, and raises the hover notifications for every car.
    /// </summary>
    public class RaceManager : Singleton<RaceManager>
    {
        public delegate void NitroTokenEventHandler(int playerIndex, bool isUser, int tokenIndex, int tokenTotal, bool isStart, bool isContinue, bool isFinish, bool firstHalfPassed);
        public delegate void DriftZoneEventHandler(int playerIndex, bool isUser, float t, int driftZoneIndex, int driftZoneTotal, bool isStart, bool isContinue, bool isFinish);

        /// <summary>
        /// Raised every frame a car is over a nitro token: isStart on the first frame, isContinue
        /// after it, isFinish on the last.
        /// </summary>
        public NitroTokenEventHandler OnHoverNitroToken;
        /// <summary>
        /// Raised every frame a car is in a drift zone; t is how far through the zone it is, from 0
        /// to 1.
        /// </summary>
        public DriftZoneEventHandler OnHoverDriftZone;

        public TournamentRace CurrentRace { get; set; }
        public RaceResult UserResult { get; set; }
    }
}
