namespace Game.Documents
{
    /// <summary>
    /// How well an AI driver plays at a difficulty, from 0 (easiest) to 4.
    /// </summary>
    public class CarAIParameters
    {
        private static readonly int[] tokenSuccessPercents = { 40, 55, 70, 85, 95 };
        private static readonly int[] driftSuccessPercents = { 20, 30, 40, 50, 60 };

        /// <summary>
        /// Chance, in percent, that a nitro token is taken.
        /// </summary>
        public int TokenSuccesPercent { get; private set; }

        /// <summary>
        /// Share, in percent, of a drift zone in which the driver holds the drift.
        /// </summary>
        public int DriftSuccessPercent { get; private set; }

        public CarAIParameters(int difficulty)
        {
            TokenSuccesPercent = tokenSuccessPercents[difficulty];
            DriftSuccessPercent = driftSuccessPercents[difficulty];
        }
    }
}
