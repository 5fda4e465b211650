using System;
using Game.Documents;
using TaldeNor.DesignPatterns;

namespace Game.Managers
{
    /// <summary>
    /// The player's coins, fuel, car, settings and tournament progress.
    /// </summary>
    public class UserManager : Singleton<UserManager>
    {
        #region Properties

        public int UserCoins { get; private set; }
        public int UserFuel { get; private set; }
        public int RaceCounter { get; set; }
        public User.TutorialStep CurrentTutorial { get; set; }
        public CarInstance UserSelectedCarInstance { get; set; }
        public bool UserSettingsSound { get; set; }
        public bool UserSettingsMusic { get; set; }

        private int _currentTournamentIndex;
        /// <summary>
        /// How many races of each tournament are completed; they are completed in order.
        /// </summary>
        private int[] _tournamentHighestCompletedRace = new int[Tournament.All.Length];

        #endregion Properties

        #region Unity methods

        protected override void Awake()
        {
            base.Awake();

            UserFuel = 5;
            CurrentTutorial = User.TutorialStep.NONE;
            UserSelectedCarInstance = new CarInstance(new CarClass(1));
            UserSettingsSound = true;
            UserSettingsMusic = true;
        }

        #endregion Unity methods

        #region Public methods

        public void ModifyCoins(int amount)
        {
            UserCoins += amount;
        }

        /// <summary>
        /// Returns false, spending nothing, when the fuel would go below zero.
        /// </summary>
        public bool TryModifyFuel(int amount)
        {
            if (UserFuel + amount < 0)
            {
                return false;
            }

            UserFuel += amount;
            return true;
        }

        public int GetCurrentTournamentIndex()
        {
            return _currentTournamentIndex;
        }

        public int GetTournamentHighestCompletedRace(int tournamentIndex)
        {
            return _tournamentHighestCompletedRace[tournamentIndex];
        }

        /// <summary>
        /// Completes the tournament's next race; completing its last race moves the current
        /// tournament on to the next one, if there is one.
        /// </summary>
        public void CompleteTournamentRace(int tournamentIndex)
        {
            int races = Tournament.All[tournamentIndex].Races.Length;
            if (_tournamentHighestCompletedRace[tournamentIndex] < races)
            {
                _tournamentHighestCompletedRace[tournamentIndex]++;
            }

            if (_tournamentHighestCompletedRace[tournamentIndex] == races && tournamentIndex == _currentTournamentIndex && tournamentIndex + 1 < Tournament.All.Length)
            {
                _currentTournamentIndex++;
            }
        }

        /// <summary>
        /// The difficulty of the current tournament's next race, or of its last once all are
        /// completed.
        /// </summary>
        public int GetCurrentTournamentRaceDifficulty()
        {
            Race[] races = Tournament.All[_currentTournamentIndex].Races;
            return races[Math.Min(_tournamentHighestCompletedRace[_currentTournamentIndex], races.Length - 1)].Difficulty;
        }

        #endregion Public methods
    }
}
