namespace Game.Documents
{
    /// <summary>
    /// How the player's race went, as the race hands it to the results screen.
    /// </summary>
    public class RaceResult
    {
        public bool Won;
        public int RaceIncome;
        public int Fails;
        public float FramesPerSecond;
        public float OpponentDistance;
        public float DriftPercent;
        public int NitroTokensSuccess;
        public int NitroTokensTotal;
        public int MaxCombo;
        public float SecondsInUberNitro;
    }
}
