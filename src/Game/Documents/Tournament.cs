namespace Game.Documents
{
    /// <summary>
    /// A tournament's races, run in order; the game's tournaments are listed in All.
    /// </summary>
    public class Tournament
    {
        public Race[] Races;

        public Tournament(params Race[] races)
        {
            Races = races;
        }

        public static readonly Tournament[] All =
        {
            new Tournament(new Race(1, 0), new Race(2, 0), new Race(3, 1)),
            new Tournament(new Race(4, 1), new Race(5, 2), new Race(6, 2)),
            new Tournament(new Race(7, 3), new Race(8, 3), new Race(9, 4))
        };
    }
}
