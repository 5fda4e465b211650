namespace Game.Documents
{
    /// <summary>
    /// The race the player runs: one of a tournament's races, or a race on its own.
    /// </summary>
    public class TournamentRace
    {
        public bool IsTournament;
        public Race Race;
        public int FuelCost;
    }
}
