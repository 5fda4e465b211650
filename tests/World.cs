using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.EventSystems;
using Game;
using Game.Documents;
using Game.Managers;
using Game.UI;
using TaldeNor.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean world: a first launch with nothing saved, and every static of the
/// game and the stand-ins as the process loaded it. Console output is kept in Output.
/// </summary>
public abstract class World : IDisposable
{
    private static readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    private static readonly TextWriter console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    static World()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
    }

    protected World()
    {
        Quit();
        if (Directory.Exists(dataFolder))
        {
            Directory.Delete(dataFolder, true);
        }
        Console.SetOut(Output);
    }

    public void Dispose()
    {
        Host.Quit();
        Console.SetOut(console);
    }

    /// <summary>
    /// The app quits; the next launch is a new process that finds only what was saved.
    /// </summary>
    protected static void Quit()
    {
        Host.Quit();
        foreach (Type type in typeof(GameStart).Assembly.GetTypes())
        {
            if (!(type.Namespace ?? string.Empty).StartsWith("UnityEngine") && !type.ContainsGenericParameters && type.TypeInitializer != null)
            {
                // Invoke does not run a type initializer twice; a call emitted to it does.
                DynamicMethod reset = new DynamicMethod("Reset", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = reset.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                reset.Invoke(null, null);
            }
        }
    }

    protected static void Launch()
    {
        new GameObject("Start").AddComponent<GameStart>();
        Run(1f);
    }

    protected static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds * 10f); frame++)
        {
            Host.RunFrame(0.1f);
        }
    }

    protected static void Show<T>(ScreenLayer layer, ScreenManager.ShowMode mode = ScreenManager.ShowMode.ReplaceAll) where T : ScreenController
    {
        ScreenManager.Instance.ShowScreen(ScreenManager.Instance.LoadAsyncOrGetScreen<T>(false), new ScreenManager.ShowParameters((int)layer, 0f, 0f, true, mode, 0f, null, null));
    }

    protected static bool Visible<T>() where T : ScreenController
    {
        return ScreenManager.Instance.IsScreenVisible<T>();
    }

    /// <summary>
    /// Stands in for the race: runs it on the race screens, then shows the results as it ends.
    /// </summary>
    protected static GameEndResultScreenView FinishRace(bool won, bool isTournament = true)
    {
        RaceManager.Instance.CurrentRace = new TournamentRace { IsTournament = isTournament, Race = Tournament.All[0].Races[0], FuelCost = 1 };
        RaceManager.Instance.UserResult = new RaceResult { Won = won, RaceIncome = 250, Fails = 2, FramesPerSecond = 59.5f, OpponentDistance = 3f, DriftPercent = 40f, NitroTokensSuccess = 3, NitroTokensTotal = 4, MaxCombo = 5, SecondsInUberNitro = 1.5f };
        Show<GameCircuitScreenController>(ScreenLayer.Main);
        Show<GameEndResultScreenController>(ScreenLayer.Main);
        return GameEndResultScreenController.ScreenController.GetComponent<GameEndResultScreenView>();
    }

    protected static void Click(IPointerClickHandler control)
    {
        control.OnPointerClick(new PointerEventData());
    }

    protected static List<EventHitBuilder> Events()
    {
        return AnalyticsManager.Instance.GetComponent<GoogleAnalyticsV3>().Hits.OfType<EventHitBuilder>().ToList();
    }

    /// <summary>
    /// Every (state, tag) that the interstitial, video and rewarded ads report through Bridge.
    /// </summary>
    protected static List<string> AdStates()
    {
        List<string> states = new List<string>();
        AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += (state, tag) => states.Add(state + " " + tag);
        AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += (state, tag) => states.Add(state + " " + tag);
        return states;
    }
}
