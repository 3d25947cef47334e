/*
 * Drives the game from a console. Main starts the player and runs one frame, then reads one
 * command per line until input ends or the game quits. Each command becomes one host action, after
 * which Show prints whatever log lines were added.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: runs the game from its loading screen and reads typed commands from standard input
/// (tap NAME, key escape, wait SECONDS), printing each scene load, log line and sound (the stand-in logs all three).
/// </summary>
public static class Program
{
    /// <summary>
    /// Index of the next Host.Log entry to print. Player.Start resets the log before the first
    /// Show, so counting from 0 stays in step.
    /// </summary>
    static int logShown;

    public static void Main()
    {
        Player.Start();
        Host.Frame();
        Show();
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts lets a name contain spaces; the rest is trimmed
            // below, since extra spaces after the command can stay at its front.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "tap":
                    // Find returns only active objects, so a hidden one reports as missing.
                    var target = GameObject.Find(arg);
                    if (target == null) Console.WriteLine("No active object named '" + arg + "' in " + SceneManager.GetActiveScene().name);
                    else Host.Tap(target);
                    break;
                case "key":
                    if (arg.Equals("escape", StringComparison.OrdinalIgnoreCase)) Host.Key(KeyCode.Escape);
                    else Console.WriteLine("Unknown key '" + arg + "': only escape");
                    break;
                case "wait":
                    // Invariant culture makes "0.5" parse the same in every locale; negative times
                    // and non-numbers are rejected.
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0) Host.Run(seconds);
                    else Console.WriteLine("wait takes a number of seconds, not '" + arg + "'");
                    break;
                default:
                    Console.WriteLine("Unknown command '" + words[0] + "': tap NAME, key escape, wait SECONDS");
                    break;
            }
            Show();
        }
        if (Host.Quit) Console.WriteLine("The game has quit.");
    }

    static void Show()
    {
        for (; logShown < Host.Log.Count; logShown++) Console.WriteLine(Host.Log[logShown]);
    }
}
