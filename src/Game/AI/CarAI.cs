/*
 * Simulates one computer player's taps by listening to RaceManager hover events for nitro tokens
 * and drift zones and raising OnTouch. The difficulty parameters set the odds of success. The
 * constructor subscribes to the RaceManager singleton's events, and End removes those handlers. A
 * nitro token gets one random roll per token index, while a drift zone gets a random press window
 * over the zone's progress value t.
 */
using UnityEngine;
using Game.Documents;

namespace Game.AI {
    public class CarAI {

        // DELEGATES
        public delegate void TouchEventHandler(int playerIndex, bool down, bool forceFail);
        public event TouchEventHandler OnTouch;

        // PARAMETERS
        private int _playerIndex;
        private CarAIParameters _carAIParameters;

        private float _driftStart;
        private float _driftEnd;

        private int _lastTokenProcessed;

        // CONSTRUCTOR
        public CarAI(int playerIndex, CarAIParameters carAIParameters, int difficulty) {

            if (carAIParameters == null) {
                // With no parameters given, defaults are built from the difficulty.
                carAIParameters = new CarAIParameters(difficulty);
            }

            _playerIndex = playerIndex;
            _carAIParameters = carAIParameters;

            // Starting at -1 means token index 0 is never mistaken for an already handled token.
            _lastTokenProcessed = -1;

            // subscribe
            RaceManager.Instance.OnHoverNitroToken += OnHoverNitroToken;
            RaceManager.Instance.OnHoverDriftZone += OnHoverDriftZone;
        }

        public void End() {
            // unsubscribe
            RaceManager.Instance.OnHoverNitroToken -= OnHoverNitroToken;
            RaceManager.Instance.OnHoverDriftZone -= OnHoverDriftZone;

            _lastTokenProcessed = -1;
        }

        // NITRO TOKEN EVENT HANDLER
        void OnHoverNitroToken(int playerIndex, bool isUser, int tokenIndex, int tokenTotal, bool isStart, bool isContinue, bool isFinish, bool firstHalfPassed) {
            
            if (playerIndex == _playerIndex) {

                if (isStart) {
                    if (_lastTokenProcessed != tokenIndex) {

                        // Example: with TokenSuccesPercent 70, a roll below 70 succeeds. A failed
                        // roll still sends a press, but with forceFail true.
                        bool succeed = (Random.value * 100) < _carAIParameters.TokenSuccesPercent;

                        if (OnTouch != null) {
                            OnTouch(_playerIndex, true, !succeed);
                        }

                        _lastTokenProcessed = tokenIndex;
                    }
                }
            }
        }


        // DRIFT ZONE EVENT HANDLER
        void OnHoverDriftZone(
            int playerIndex, 
            bool isUser, 
            float t, 
            int driftZoneIndex, 
            int driftZoneTotal, 
            bool isStart, 
            bool isContinue, 
            bool isFinish) {
            
            if (playerIndex == _playerIndex) {

                if (isStart) {
                    // The window width is DriftSuccessPercent/100. For 60, the start falls in
                    // 0..0.4 and the end is start+0.6, so the window stays inside 0..1.
                    _driftStart = Random.Range(0.0f, 1.0f - _carAIParameters.DriftSuccessPercent / 100.0f);
                    _driftEnd = _driftStart + (_carAIParameters.DriftSuccessPercent / 100.0f);
                }

                // The window is set only on isStart, so later continue events reuse it.
                bool down = (t >= _driftStart && t <= _driftEnd);

                if (down) {
                    if (isStart || isContinue) {
                        if (OnTouch != null) {
                            OnTouch(_playerIndex, true, false);
                            // Returning here skips the release below, so one event raises one
                            // OnTouch.
                            return;
                        }
                    }
                }

                if (OnTouch != null) {
                    // Outside the window, or on finish, a release is reported.
                    OnTouch(_playerIndex, false, false);
                }
            }
        }
     }

}
