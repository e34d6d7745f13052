// The game's start: a console host that does the engine's part. It loads the title scene, then turns each typed
// command into held keys, a button or a contact message, runs the frames, and answers with one status line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Maps each contact word to the message sent to the target; "hit" goes with a Collision, and
    /// the other words go with the wave's Collider.
    /// </summary>
    private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>
    {
        { "enter", "OnTriggerEnter" }, { "exit", "OnTriggerExit" }, { "hit", "OnCollisionEnter" }, { "unseen", "OnBecameInvisible" }
    };

    public static void Main()
    {
        // Builders have to be registered before LoadScene(0) asks for scene 0, which is the title
        // built by Scenes.BuildTitle.
        Scenes.Register();
        SceneManager.LoadScene(0);
        Console.WriteLine("start | restart | KEYS SECONDS (W A S D E Space joined with +, - for none) | enter/exit/hit/unseen NAME");
        Console.WriteLine(Status());
        string line;
        // A null from ReadLine means the input has ended, and the host then stops.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>Does one command, runs the frame after it (for keys, the frame that sees them let go) and tells the status.</summary>
    public static string Run(string line)
    {
        // The line is split into at most two parts, so everything after the first word stays whole
        // as the name or the seconds. A blank line gives an empty command, which reaches the key
        // branch and is refused there.
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var command = words.FirstOrDefault() ?? "";
        var name = words.Length > 1 ? words[1] : null;
        var main = DataManager.Main;
        if (command == "start")
        {
            var title = GameObject.Find("Title");
            if (title == null)
            {
                return "no title to start from";
            }
            title.GetComponent<Title>().GameStart();
        }
        else if (command == "restart")
        {
            // Restart is only allowed while the end panel is showing.
            if (main == null || !main.EndPanel.activeSelf)
            {
                return "the end panel is not open";
            }
            main.Restart();
        }
        else if (Messages.ContainsKey(command))
        {
            // Find only returns active objects of the running scene, so a hidden or destroyed
            // target counts as missing.
            var target = name == null ? null : GameObject.Find(name);
            var wave = GameObject.Find("Wave");
            if (target == null || wave == null)
            {
                return string.Format("no live object named '{0}' beside the wave", name);
            }
            target.BroadcastMessage(Messages[command], command == "hit" ? new Collision(wave.transform, wave.transform.position) : wave.GetComponent<Collider>());
        }
        else
        {
            // "-" holds nothing for the given time. Otherwise each '+'-separated word must be a
            // key name: "W+Space 0.5" holds W and Space together.
            var keys = command == "-" ? new KeyCode?[0] : command.Split('+').Select(Key).ToArray();
            // Seconds are read in the invariant culture, so "1.5" parses whatever the local
            // settings are. Negative values are refused.
            if (keys.Contains(null) || !float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
            {
                return "cannot read: " + line;
            }
            var held = keys.Select(k => k.Value).ToArray();
            // Math.Round rounds halves to even. Even zero seconds runs one frame: if a frame
            // lasted 0.02 s, 0 gives 1 frame and 1.5 gives 75.
            for (var frames = Math.Max(1, Math.Round(seconds / Engine.DeltaTime)); frames > 0; frames--)
            {
                Engine.Step(held);
            }
        }
        // This frame runs with no keys held, so key commands end with a release and other commands
        // get a frame in which to take effect.
        Engine.Step();
        return Status();
    }

    private static KeyCode? Key(string name)
    {
        // Only letters are accepted, because Enum.TryParse would also take a number such as "32"
        // as a key value. Matching ignores case, so "space" works.
        return name.All(char.IsLetter) && Enum.TryParse(name, true, out KeyCode key) ? key : (KeyCode?) null;
    }

    private static string Status()
    {
        var main = DataManager.Main;
        if (main == null)
        {
            // On the title scene there is no Main yet, so only the time is shown.
            return string.Format(CultureInfo.InvariantCulture, "t={0:F2} title: type start", Time.time);
        }
        var wave = main.Player;
        var clip = main.Audio.clip == null ? "none" : main.Audio.clip.name + (main.Audio.isPlaying ? " (playing)" : " (stopped)");
        var status = string.Format(CultureInfo.InvariantCulture, "t={0:F2} HP {1}/{2} Stone {3}/{4} Waveness {5:F2} {6} at {7} sea:{8} loot {9} clip {10}",
            Time.time, main.HP.Value, main.HP.Max, main.Stone.Value, main.Stone.Max, wave.Waveness, wave.State, wave.transform.position,
            Location.InCloseSea ? "in" : "out", string.Join(" ", DataManager.GlobalCount.Select(c => c.Key + "=" + c.Value)), clip);
        // While the end panel is open, its "Text" child's words are added to the status. This
        // depends on Scenes naming that child "Text".
        return main.EndPanel.activeSelf ? status + " | " + main.EndPanel.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text : status;
    }
}
