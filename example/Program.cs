/*
 * Drives one scripted session in a fixed order: create the start object, fake a won tournament
 * race by setting the current race and user result around the circuit, HUD and end result screens,
 * click OK, toggle focus, then quit. The game only advances through the frames that RunSeconds
 * runs. Screens shown back to back therefore get no frame in between.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Game;
using Game.Documents;
using Game.Managers;
using Game.UI;
using TaldeNor.UI;

/// <summary>
/// Plays the host: loads the game's start, runs frames, sends focus changes and clicks. The race
/// is not part of this code, so this program stands in for it at the end of a race.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Say("The host loads the first scene");
        new GameObject("Start").AddComponent<GameStart>();
        RunSeconds(1f);

        Say("The player runs the first race of the first tournament, and wins it");
        RaceManager.Instance.CurrentRace = new TournamentRace { IsTournament = true, Race = Tournament.All[0].Races[0], FuelCost = 1 };
        ShowScreen(ScreenManager.Instance.LoadAsyncOrGetScreen<GameCircuitScreenController>(true), ScreenLayer.Main);
        ShowScreen(ScreenManager.Instance.LoadAsyncOrGetScreen<GameHUDScreenController>(true), ScreenLayer.Option);
        RunSeconds(1f);
        // The result is set after the race screens have had a second of frames, and before the HUD
        // closes and the end result screen loads.
        RaceManager.Instance.UserResult = new RaceResult { Won = true, RaceIncome = 250, FramesPerSecond = 60f, OpponentDistance = 12.5f, DriftPercent = 80f, NitroTokensSuccess = 4, NitroTokensTotal = 5, MaxCombo = 3, SecondsInUberNitro = 2f };
        ScreenManager.Instance.CloseScreen(GameHUDScreenController.ScreenController);
        ShowScreen(ScreenManager.Instance.LoadAsyncOrGetScreen<GameEndResultScreenController>(false), ScreenLayer.Main);
        // Printed straight after the end screen is shown, before any frame runs; tournament index
        // 0 is the same tournament as Tournament.All[0] used for the race.
        Say("Results: coins " + UserManager.Instance.UserCoins + ", tournament race " + UserManager.Instance.GetTournamentHighestCompletedRace(0) + " completed");
        RunSeconds(4f);

        Say("The player clicks OK");
        Click(ScreenManager.Instance.GetScreen<GameEndResultScreenController>().GetComponent<GameEndResultScreenView>().ButtonOK);
        RunSeconds(1f);
        Say("Main menu visible: " + ScreenManager.Instance.IsScreenVisible<MenuMainScreenController>());

        Say("Six seconds on, the app loses focus and gets it back");
        // The click was followed by 1 s of frames, so 5 more make six seconds since the click.
        RunSeconds(5f);
        // No frame runs between losing and regaining focus, so only the two OnApplicationFocus
        // messages separate them.
        Host.SendApplicationFocus(false);
        Host.SendApplicationFocus(true);
        RunSeconds(2f);

        Host.Quit();
    }

    private static void Say(string line)
    {
        Console.WriteLine();
        Console.WriteLine("== " + line);
    }

    private static void RunSeconds(float seconds)
    {
        // Each pass is one 0.1 s frame, so RunSeconds(1f) runs ten frames, since the float sum
        // first reaches just over 1 after the tenth pass.
        for (float elapsed = 0f; elapsed < seconds; elapsed += 0.1f)
        {
            Host.RunFrame(0.1f);
        }
    }

    private static void ShowScreen(ScreenController screen, ScreenLayer layer)
    {
        // Every screen goes through ReplaceAll mode, with only the layer, as its int value,
        // differing between calls.
        ScreenManager.Instance.ShowScreen(screen, new ScreenManager.ShowParameters((int)layer, 0f, 0f, true, ScreenManager.ShowMode.ReplaceAll, 0f, null, null));
    }

    private static void Click(IPointerClickHandler control)
    {
        // The handler is called directly with a fresh event, so no event system raycast decides
        // which control receives the click.
        control.OnPointerClick(new PointerEventData());
    }
}
