using System;
using UnityEngine;
using UnityEngine.UI;
using TaldeNor;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using Game.Documents;

namespace Game.UI
{
	/// <summary>
	/// The results screen's view: the race's outcome and income, the skip panel and the four
	/// buttons.
	/// </summary>
	public class GameEndResultScreenView : ScreenView
	{
		private const float pointsTweenSeconds = 3.3f;
		private const float exitTweenSeconds = 0.3f;

		public ControlInput PanelSkip;
		public ControlInput ButtonUpgrade;
		public ControlInput ButtonRetryFuel;
		public ControlInput ButtonRetryVideo;
		public ControlInput ButtonOK;

		private Text _outcomeText;
		private Text _incomeText;
		private int _income;

		private void Awake()
		{
			PanelSkip = gameObject.AddComponent<ControlInput>();
			ButtonUpgrade = gameObject.AddComponent<ControlInput>();
			ButtonRetryFuel = gameObject.AddComponent<ControlInput>();
			ButtonRetryVideo = gameObject.AddComponent<ControlInput>();
			ButtonOK = gameObject.AddComponent<ControlInput>();
			_outcomeText = gameObject.AddComponent<Text>();
			_incomeText = gameObject.AddComponent<Text>();
		}

		/// <summary>
		/// Shows the result as it ends; a lost race earns nothing.
		/// </summary>
		public void Setup(RaceResult raceResult)
		{
			_income = raceResult.Won ? raceResult.RaceIncome : 0;
			_outcomeText.text = raceResult.Won ? "WIN" : "LOSE";
			_incomeText.text = _income.ToString();
			GetComponent<ScreenController>().Alpha = 1f;
		}

		/// <summary>
		/// With countPoints, the income counts up from 0 while the points loop plays.
		/// </summary>
		public void StartTweens(bool countPoints)
		{
			if (countPoints)
			{
				Singleton<AudioManager>.Instance.PlayAudio(Sounds.AudioResultPointsLoop, true, 1f, 0f);
				Singleton<TweenManager>.Instance.StartTween(pointsTweenSeconds, (progress) =>
				{
					_incomeText.text = ((int)(_income * progress)).ToString();
				}, () => Singleton<AudioManager>.Instance.StopAudio(Sounds.AudioResultPointsLoop));
			}
		}

		/// <summary>
		/// Fades the screen out, then calls onFinished, never before the next frame.
		/// </summary>
		public void StartExitTweens(Action onFinished)
		{
			ScreenController screen = GetComponent<ScreenController>();
			Singleton<TweenManager>.Instance.StartTween(exitTweenSeconds, (progress) =>
			{
				screen.Alpha = 1f - progress;
			}, onFinished);
		}
	}
}
