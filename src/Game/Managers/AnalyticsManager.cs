/*
 * Sends game events and screen views to Google Analytics through the AlleTro bridge. Awake
 * configures the tracking component, starts the session and creates five custom-dimension slots.
 * It also records the install time, sending an "Install" event the first time it runs. Every event
 * and screen goes through two private loggers. These refresh the dimensions from UserManager and
 * add "_ftue" to the category or screen name within 600 seconds of install or while a tutorial
 * step is active. The public methods build category, action and label strings from game data.
 */
using System;
using System.Collections.Generic;
using Game.Documents;
using TaldeNor.DesignPatterns;
using UnityEngine;

namespace Game.Managers
{
    public class AnalyticsManager : Singleton<AnalyticsManager>
    {
        #region Private inner class

        private class Upgrade
        {
            public string Name;
            public string Letter;

            public Upgrade()
            {
            }

            public Upgrade(string name, string letter)
            {
                Name = name;
                Letter = letter;
            }
        }

        #endregion Private inner class

        #region Properties

        [SerializeField]
        private GoogleAnalyticsV3 _googleAnalyticsComponent;

        private List<string> _customDimensions;

        /// <summary>
        /// Maps upgrade names, as used as keys in the car's UpgradesLevels, to the short letters
        /// used in event strings.
        /// </summary>
        private Dictionary<string, string> _upgradeLetters;
        private Upgrade _brakeUpgrade = new Upgrade("BRAKES", "B");
        private Upgrade _engineUpgrade = new Upgrade("ENGINE", "E");
        private Upgrade _turboUpgrade = new Upgrade("TURBO", "T");
        /// <summary>
        /// Lowercase "t" keeps transmission apart from turbo's "T" in strings such as
        /// "B2_E3_T1_t0".
        /// </summary>
        private Upgrade _transmissionUpgrade = new Upgrade("TRANSMISSION", "t");
        private Upgrade _wheelsUpgrade = new Upgrade("WHEELS", "W");
        private Upgrade _nitroUpgrade = new Upgrade("NITRO", "N");

        /// <summary>
        /// Example: 599 seconds after install gives "_ftue" and 601 gives an empty string, unless
        /// the tutorial step is anything other than NONE.
        /// </summary>
        private string _Ftue { get { return (DateTime.Now - _dateInstall).TotalSeconds < 600d || UserManager.Instance.CurrentTutorial != User.TutorialStep.NONE ? "_ftue" : string.Empty; } }

        private DateTime _dateInstall;

        #endregion Properties

        #region Unity methods

        protected override void Awake()
        {
            base.Awake();

            _upgradeLetters = new Dictionary<string, string>();
            _upgradeLetters.Add(_brakeUpgrade.Name, _brakeUpgrade.Letter);
            _upgradeLetters.Add(_engineUpgrade.Name, _engineUpgrade.Letter);
            _upgradeLetters.Add(_turboUpgrade.Name, _turboUpgrade.Letter);
            _upgradeLetters.Add(_transmissionUpgrade.Name, _transmissionUpgrade.Letter);
            _upgradeLetters.Add(_wheelsUpgrade.Name, _wheelsUpgrade.Letter);
            _upgradeLetters.Add(_nitroUpgrade.Name, _nitroUpgrade.Letter);

            _googleAnalyticsComponent.IOSTrackingCode = _googleAnalyticsComponent.androidTrackingCode =
                AppEventHandlerData.Instance.AnalyticsTrackingCode;
            _googleAnalyticsComponent.productName = AppEventHandlerData.Instance.GameName;
            _googleAnalyticsComponent.bundleIdentifier = AppEventHandlerData.Instance.BundleId;
            _googleAnalyticsComponent.bundleVersion = AppEventHandlerData.Instance.BundleVersion;

            AlleTro.Bridge.StartSessionGoogleAnalytics(_googleAnalyticsComponent);

            // Must run before the Install event below, because each log writes into the five slots
            // by index.
            InitCustomDimensions();

            string installedDateRaw = PlayerPrefs.GetString("dateInstallEvent", string.Empty);

            if (string.IsNullOrEmpty(installedDateRaw))
            {
                // Set before logging so the Install event is measured as zero seconds after
                // install and its category becomes "Install_ftue".
                _dateInstall = DateTime.Now;
                LogEventGoogleAnalytics("Install", "-", "-");
                PlayerPrefs.SetString("dateInstallEvent", _dateInstall.ToString());
                PlayerPrefs.Save();
            }
            else
            {
                // If parsing fails, _dateInstall stays at DateTime's default value, so the
                // 600-second window never applies and only the tutorial step can add "_ftue".
                DateTime.TryParse(installedDateRaw, out _dateInstall);
            }
        }

        #endregion Unity methods

        #region Public methods

        public void SendEventLoadScreen()
        {
            LogEventGoogleAnalytics("LoadScreen", "-", "-");
        }

        public void SendEventTutorial(string step, string label)
        {
            LogEventGoogleAnalytics("Tutorial", "Step" + step, label);
        }

        public void SendEventPopup(string action, string label)
        {
            LogEventGoogleAnalytics("PopUp", action, label);
        }

        public void SendEventCarSelected()
        {
            // Category is "Car_" plus the class id. The action holds brakes, engine, turbo and
            // transmission, and the label holds wheels and nitro, for example "B2_E3_T1_t0" and
            // "W4_N0".
            Dictionary<string, int> upgrades = UserManager.Instance.UserSelectedCarInstance.UpgradesLevels;
            string label = "Car_" + UserManager.Instance.UserSelectedCarInstance.CarClass.ClassId;
            string upgradesStringAction = string.Empty;
            string upgradesStringLabel = string.Empty;

            try
            {
                upgradesStringAction = _brakeUpgrade.Letter + upgrades[_brakeUpgrade.Name]
                    + "_" + _engineUpgrade.Letter + upgrades[_engineUpgrade.Name]
                    + "_" + _turboUpgrade.Letter + upgrades[_turboUpgrade.Name]
                    + "_" + _transmissionUpgrade.Letter + upgrades[_transmissionUpgrade.Name];

                upgradesStringLabel = _wheelsUpgrade.Letter + upgrades[_wheelsUpgrade.Name]
                  + "_" + _nitroUpgrade.Letter + upgrades[_nitroUpgrade.Name];
            }
            catch (System.Exception) { }

            LogEventGoogleAnalytics(label, upgradesStringAction, upgradesStringLabel);
        }

        public void SendEventUpgrades(string upgradeName, int upgradeLevel, int upgradePrice)
        {
            Dictionary<string, int> upgrades = UserManager.Instance.UserSelectedCarInstance.UpgradesLevels;
            string label = string.Empty;
            string upgradesString = string.Empty;
            string value = upgradePrice.ToString();

            try
            {
                // An upgrade name that is not in _upgradeLetters leaves both the label and the
                // upgrade string empty. Example: ENGINE bought to level 4 gives "Upgrade_E4", with
                // the price as the value.
                label = "Upgrade_" + _upgradeLetters[upgradeName] + upgradeLevel;
                upgradesString = _brakeUpgrade.Letter + upgrades[_brakeUpgrade.Name]
                    + "_" + _engineUpgrade.Letter + upgrades[_engineUpgrade.Name]
                    + "_" + _turboUpgrade.Letter + upgrades[_turboUpgrade.Name]
                    + "_" + _transmissionUpgrade.Letter + upgrades[_transmissionUpgrade.Name]
                    + "_" + _wheelsUpgrade.Letter + upgrades[_wheelsUpgrade.Name]
                    + "_" + _nitroUpgrade.Letter + upgrades[_nitroUpgrade.Name];
            }
            catch (System.Exception) { }

            LogEventGoogleAnalytics(label, upgradesString, value);
        }

        public void SendEventFinishRace(TournamentRace race, RaceResult raceResult)
        {
            int tournamentIndex, raceIndex;
            // On a win, the index is read after progress is saved. If the current tournament shows
            // 0 races completed and it is not the first, the previous tournament and its highest
            // race are reported. For example, an index of 2 with 0 races becomes index 1 with that
            // tournament's count.
            if (raceResult.Won)
            {
                tournamentIndex = UserManager.Instance.GetCurrentTournamentIndex();
                raceIndex = UserManager.Instance.GetTournamentHighestCompletedRace(tournamentIndex);

                if (raceIndex == 0 && tournamentIndex != 0)
                {
                    raceIndex = UserManager.Instance.GetTournamentHighestCompletedRace(tournamentIndex - 1);
                    tournamentIndex--;
                }
            }
            else
            {
                tournamentIndex = UserManager.Instance.GetCurrentTournamentIndex();
                // On a loss, the race reported is one past the highest completed in the current
                // tournament.
                raceIndex = UserManager.Instance.GetTournamentHighestCompletedRace(tournamentIndex) + 1;
            }

            // Example: a tournament win at index 0 and race 3 gives "Win_T1_<RaceId>_3", and a
            // non-tournament loss gives "Lose_RR_<RaceId>" with no race number.
            string label = (raceResult.Won ? "Win" : "Lose") + "_" + (!race.IsTournament ? "RR" : "T" + (tournamentIndex + 1))
                + "_" + race.Race.RaceId + (!race.IsTournament ? string.Empty : "_" + raceIndex);
            string action = race.Race.Difficulty + "_" + raceResult.Fails
                + "_FR" + raceResult.FramesPerSecond.ToString("F2");

            string customDimenions = raceResult.OpponentDistance.ToString("F2") + "_" +
                raceResult.DriftPercent.ToString("F2") + "%_" + raceResult.NitroTokensSuccess + "/" +
                raceResult.NitroTokensTotal + "_" + raceResult.MaxCombo + "_" +
                raceResult.SecondsInUberNitro.ToString("F2");
            // The loggers take category, action and label in that order, so the distance, drift,
            // nitro, combo and uber-nitro string fills the action slot. The difficulty, fails and
            // frame-rate string goes in the label.
            LogEventGoogleAnalytics(label, customDimenions, action);
        }

        public void SendEventCoinsBalance(string action, int balance)
        {
            string category = "CoinsBalanceChange";
            // A non-negative balance gets an explicit sign: 5 gives "+5", 0 gives "+0" and -3
            // stays "-3".
            string label = (balance >= 0 ? "+" : string.Empty) + balance.ToString();

            LogEventGoogleAnalytics(category, action, label);
        }

        public void SendEventFuelBalance(string action, int balance)
        {
            string category = "FuelBalanceChange";
            string label = (balance >= 0 ? "+" : string.Empty) + balance.ToString();

            LogEventGoogleAnalytics(category, action, label);
        }

        public void SendEventAdsShowStatic(string label)
        {
            string category = "Ads";
            string action = "Show Static";

            LogEventGoogleAnalytics(category, action, label);
        }

        public void SendEventAdsShowVideo(string label)
        {
            string category = "Ads";
            string action = "Show Video";

            LogEventGoogleAnalytics(category, action, label);
        }

        public void SendEventAdsShowIncentivized(string label)
        {
            string category = "Ads";
            string action = "Show Rewarded";

            LogEventGoogleAnalytics(category, action, label);
        }

        public void SendScreen(string screen)
        {
            LogScreenGoogleAnalytics(screen);
        }

        #endregion Public methods

        #region Auxiliar methods

        private void LogEventGoogleAnalytics(string category, string action, string label)
        {
            UpdateCustomDimensions();
            // The dimensions are refreshed just before each send, so every event carries the
            // player's state at that moment.
            AlleTro.Bridge.logEventGoogleAnalytics(category + _Ftue, action, label, _customDimensions);
        }

        private void LogScreenGoogleAnalytics(string screen)
        {
            UpdateCustomDimensions();
            AlleTro.Bridge.logScreenGoogleAnalytics(screen + _Ftue, _customDimensions);
        }

        /// <summary>
        /// Five slots, matching the indexes 0 to 4 written by UpdateCustomDimensions.
        /// </summary>
        private void InitCustomDimensions()
        {
            _customDimensions = new List<string>();
            for (int i = 0; i < 5; i++)
            {
                _customDimensions.Add(string.Empty);
            }
        }

        /// <summary>
        /// Slots hold coins, fuel, selected car class id, tournament progress and the race counter,
        /// in that order.
        /// </summary>
        private void UpdateCustomDimensions()
        {
            _customDimensions[0] = UserManager.Instance.UserCoins.ToString();
            _customDimensions[1] = UserManager.Instance.UserFuel.ToString();
            _customDimensions[2] = UserManager.Instance.UserSelectedCarInstance.CarClassId.ToString();
            // Example: current tournament index 1, 2 races completed and difficulty D gives
            // "T2_2_D", the index shown one-based.
            _customDimensions[3] = "T" + (UserManager.Instance.GetCurrentTournamentIndex() + 1) + "_"
                + UserManager.Instance.GetTournamentHighestCompletedRace(UserManager.Instance.GetCurrentTournamentIndex())
                + "_" + UserManager.Instance.GetCurrentTournamentRaceDifficulty();
            _customDimensions[4] = UserManager.Instance.RaceCounter.ToString();
        }

        #endregion Auxiliar methods
    }
}
