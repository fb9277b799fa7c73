/*
 * Plays the example game through text commands sent to a static GameHost, and reads its
 * TextMeshPro labels and Zenject container. Each new Play replaces the static host and the current
 * instance, and by default it waits, presses Play and waits again to reach the game. Test
 * parallelization is turned off for the assembly because this state is shared.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes as a player would, and reads what they show.
/// </summary>
public sealed class Play
{
    private static Play _current;
    private static GameHost _host;
    public readonly List<string> Printed = new();

    /// <summary>
    /// The handler reads _current on each print, so lines go to the newest Play and are dropped
    /// while none exists.
    /// </summary>
    static Play() => Debug.Printed += line => _current?.Printed.Add(line);

    public Play(int seed = 1, bool toGame = true)
    {
        _current = this;
        _host = new GameHost(seed);
        if (toGame)
        {
            Run("wait 3", "button Play", "wait 6");
        }
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            _host.Run(command);
        }
    }

    public static string Text(string label) => GameHost.Find<TMP_Text>().First(t => t.name == label).text;

    public static T Resolve<T>() => GameHost.Find<SceneContext>()[0].Container.Resolve<T>();

    public static void Use(string target, float seconds) => Run($"aim {target}", "key E down", $"wait {seconds}", "key E up");

    public static void Click(string target) => Run($"aim {target}", "lmb down", "lmb up");

    public static void Drag(string slot, string cell, params string[] keys)
    {
        // The button stays held while aim moves to the cell, so the keys are pressed mid-drag,
        // before the button is released.
        Run($"aim {slot}", "lmb down", $"aim {cell}", "wait 0.2");
        foreach (var key in keys)
        {
            Run($"key {key} down", $"key {key} up");
        }

        Run("wait 0.2", "lmb up", "wait 1");
    }

    /// <summary>
    /// Sits at the PC, starts a round with the chosen template and waits until it is delivered.
    /// </summary>
    public static void StartRound(string selector)
    {
        Use("PcDesk", 0.7f);
        Click("StartButton");
        Run("wait 0.5");
        Click(selector);
        Run("wait 3");
    }

    public static void Count()
    {
        Click("StartButton");
        Run("wait 4");
    }
}
