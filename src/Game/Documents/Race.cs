namespace Game.Documents
{
    public class Race
    {
        public int RaceId;
        /// <summary>
        /// From 0 (easiest) to 4, as CarAIParameters reads it.
        /// </summary>
        public int Difficulty;

        public Race(int raceId, int difficulty)
        {
            RaceId = raceId;
            Difficulty = difficulty;
        }
    }
}
