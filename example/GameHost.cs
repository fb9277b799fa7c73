/*
 * Drives the game from text commands. The constructor sets invariant culture, resets the player
 * loop, seeds Random, registers the scenes and loads Bootstrap, then runs one frame. After that,
 * Run parses each command, applies it to the keyboard, mouse or a named button and advances one
 * frame, while Wait advances many. The Find overloads search the active scene's objects by type
 * and name for the commands that target objects.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part of the Unity player: loads the scenes, runs the frames at 60 per second and turns
    /// typed commands into keyboard, mouse and button input.
    /// </summary>
    public sealed class GameHost
    {
        /// <summary>
        /// Fixed step for every Tick, so simulated time passes the same on every run: 1/60 s, about
        /// 16.7 ms.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public GameHost(int seed = 9)
        {
            // Invariant culture keeps number parsing and printing independent of the machine, so
            // "0.5" reads as one half everywhere.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            PlayerLoop.Reset();
            // Seeding before the scene loads makes Random sequences repeat for the same seed; the
            // default seed is 9.
            UnityEngine.Random.InitState(seed);
            Scenes.Register();
            SceneManager.LoadScene("Bootstrap");
            PlayerLoop.Tick(FrameTime);
        }

        public void Wait(float seconds)
        {
            // Rounds the duration to whole frames: 0.5 s is 30 frames, 0.01 s is 0.6 and rounds to
            // 1, and zero or negative times run none.
            for (var frame = Mathf.RoundToInt(seconds / FrameTime); frame > 0; frame--)
            {
                PlayerLoop.Tick(FrameTime);
            }
        }

        /// <summary>
        /// Input commands are followed by one frame, so a press and a release typed one after another are
        /// both seen.
        /// </summary>
        public void Run(string line)
        {
            // RemoveEmptyEntries tolerates repeated spaces; a blank line yields no words, so
            // FirstOrDefault is null and nothing runs.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null:
                        return;
                    case "wait":
                        Wait(Number(words[1]));
                        return;
                    case "show":
                        foreach (var label in Find<TMP_Text>().Where(label => label.gameObject.activeInHierarchy))
                        {
                            Console.WriteLine($"{label.name}: {label.text}");
                        }

                        return;
                    case "key":
                        // Key names match ignoring case; any third word other than "down" releases
                        // the key, and an unknown name throws ArgumentException, reported below.
                        Keyboard.current[Enum.Parse<Key>(words[1], true)].SetPressed(words[2] == "down");
                        break;
                    case "lmb":
                        Mouse.current.leftButton.SetPressed(words[1] == "down");
                        break;
                    case "mouse":
                        Mouse.current.WarpTo(new Vector2(Number(words[1]), Number(words[2])));
                        break;
                    case "move":
                        Mouse.current.MoveBy(new Vector2(Number(words[1]), Number(words[2])));
                        break;
                    case "aim":
                        // Uses the first enabled camera on an active object and warps the cursor
                        // to the target's screen point; depth is dropped by the conversion to
                        // Vector2.
                        var camera = Find<Camera>().First(c => c.isActiveAndEnabled);
                        Mouse.current.WarpTo(camera.WorldToScreenPoint(Find(words[1]).transform.position));
                        break;
                    case "button":
                        Find<Button>(words[1]).Click();
                        break;
                    default:
                        Console.WriteLine($"unknown command: {line}");
                        return;
                }

                // Only input commands reach this tick; wait, show, blank and unknown commands
                // return first, and a failing command skips it.
                PlayerLoop.Tick(FrameTime);
            }
            catch (Exception e) when (e is InvalidOperationException or ArgumentException or IndexOutOfRangeException or FormatException)
            {
                // Missing words raise IndexOutOfRangeException, bad numbers FormatException and
                // failed lookups InvalidOperationException; each is printed and no frame is run.
                Console.WriteLine($"cannot run '{line}': {e.Message}");
            }
        }

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// Includes inactive objects, but only the root objects of the active scene and their
        /// children are searched.
        /// </summary>
        public static T[] Find<T>() => SceneManager.GetActiveScene().GetRootGameObjects()
            .SelectMany(root => root.GetComponentsInChildren<T>(true)).ToArray();

        /// <summary>
        /// Unlike the array form, matches only objects active in the hierarchy and throws when none
        /// has the name, which Run then reports.
        /// </summary>
        public static T Find<T>(string name) where T : Component
            => Find<T>().FirstOrDefault(c => c.name == name && c.gameObject.activeInHierarchy)
               ?? throw new InvalidOperationException($"no active {typeof(T).Name} named {name}");

        public static GameObject Find(string name) => Find<Transform>(name).gameObject;
    }
}
