/*
 * Drives the game from text commands. Main registers both scenes, loads Menu and runs one frame,
 * then reads standard input line by line until input ends or Host.quit is set. A command becomes a
 * key press, an axis value or a change to a UI control found by its object name. Every command
 * except wait and show is followed by exactly one frame of FrameTime, and show prints what is on
 * screen.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The start: plays Unity's part, loading the Menu scene and running frames from typed commands.
public static class Program
{
    /// <summary>
    /// One frame lasts 1/60 s. The wait command turns its seconds into a count of these frames.
    /// </summary>
    public const float FrameTime = 1 / 60f;

    public static void Main()
    {
        Launch("Menu");
        Run(Console.In);
    }

    public static void Launch(string scene)
    {
        Scenes.Register();
        Host.Load(scene);
        // Load only runs Awake, so this first frame is what calls Start and the first Update on
        // the new scene.
        Host.Frame(FrameTime);
    }

    // Each command but wait and show runs one frame after it.
    public static void Run(TextReader input)
    {
        string line;
        while (!Host.quit && (line = input.ReadLine()) != null)
        {
            // Split(' ', 2) keeps everything after the command word as arg. For "choose Difficulty
            // Hard", name takes the first word ("Difficulty") and value the rest ("Hard").
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1] : "", name = arg.Split(' ')[0], value = arg.Substring(name.Length).Trim();
            switch (words[0])
            {
                // A key name outside KeyCode makes Enum.Parse throw, and nothing here catches it.
                case "press": Host.Press(Enum.Parse<KeyCode>(arg, true)); break;
                case "click": Get<Button>(arg)?.onClick.Invoke(); break;
                case "choose":
                    var dropdown = Get<TMP_Dropdown>(name);
                    if (dropdown) dropdown.value = dropdown.options.IndexOf(value);
                    break;
                case "slider": Get<Slider>(name)?.value = float.Parse(value); break;
                case "toggle": Get<Toggle>(name)?.isOn = value == "on"; break;
                // The axis name is everything before the last space, so "axis Mouse X 45" sets
                // "Mouse X" to 45. The value stays in force on later frames until it is set again.
                case "axis": Host.Axis(arg[..arg.LastIndexOf(' ')], float.Parse(arg[arg.LastIndexOf(' ')..])); break;
                case "wait":
                    // Frames run while more than half a frame remains, so the time is rounded to
                    // the nearest frame: "wait 1" runs 60 frames, "wait 0.02" runs 1 and "wait
                    // 0.005" runs none.
                    for (float t = float.Parse(arg); t > FrameTime / 2; t -= FrameTime) Host.Frame(FrameTime);
                    continue;
                case "show": Show(); continue;
                default:
                    Console.WriteLine("Commands: see README.md");
                    continue;
            }
            Host.Frame(FrameTime);
        }
    }

    static T Get<T>(string name) where T : Component
    {
        // Find matches only active objects, so a control on a hidden panel is reported as missing.
        var found = GameObject.Find(name)?.GetComponent<T>();
        if (!found) Console.WriteLine($"No {name} on screen.");
        return found;
    }

    /// <summary>
    /// Builds the name path from the root down, for example "Canvas/StartPanel/Start".
    /// </summary>
    static string Path(Transform t) => t.parent ? Path(t.parent) + "/" + t.name : t.name;

    // What the screen holds: the active controls and texts, the cameras, and where things are.
    static void Show()
    {
        foreach (var c in Object.FindObjectsOfType<Component>())
        {
            // The first matching case wins. The player's Rigidbody is left out because the
            // SC_FPSController case already reports the player's position.
            string text = c switch
            {
                TextMeshProUGUI t => t.text,
                Slider s => s.value.ToString("0.##"),
                Toggle t => t.isOn ? "on" : "off",
                TMP_Dropdown d => d.options.Count > 0 ? $"{d.options[d.value]} of {string.Join(", ", d.options)}" : "(empty)",
                Button => "[button]",
                Camera cam => $"camera on, fov {cam.fieldOfView}",
                CanvasGroup g => $"alpha {g.alpha:0.00}",
                SC_FPSController p => $"at {p.transform.position}, looking {p.playerCamera.transform.forward}{(p.isHiding ? ", hiding" : "")}",
                EnemyAI e => $"at {e.transform.position}{(e.IsCurrentlyChasing() ? ", chasing" : "")}",
                Rigidbody r when !r.GetComponent<SC_FPSController>() => $"at {r.transform.position}",
                _ => null
            };
            // Components with no case above give null and print nothing.
            if (text != null) Console.WriteLine($"{Path(c.transform)}: {text}");
        }

        Console.WriteLine($"Time scale {Time.timeScale}, cursor {Cursor.lockState}");
    }
}
