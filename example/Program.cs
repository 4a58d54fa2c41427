// The game's start, the engine's part: loads scene 0, then plays it from typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The house whose entrance and bedroom cells were last printed; comparing against it makes
    /// Show print the house line once for each house found, not after every command.
    /// </summary>
    static HouseGenerator _shownHouse;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
        Show();
        string line;
        // The loop ends once Application.Quit has been called, or when standard input runs out and
        // ReadLine gives null.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            // Accepted forms are key alone, click NAME, or left, right or wait with a whole number
            // of frames; frames stays 1 for key and click, because || short-circuits before
            // TryParse runs on a click name.
            bool known = words.Length == 1 && words[0] == "key"
                || words.Length == 2 && (words[0] == "click" || new[] { "left", "right", "wait" }.Contains(words[0]) && int.TryParse(words[1], out frames));
            if (!known)
            {
                Console.WriteLine("commands: click NAME, left N, right N, wait N, key");
                continue;
            }
            if (words[0] == "click")
            {
                // Only buttons on active, running objects are found, so a button under a hidden
                // parent counts as not shown; with duplicate names the first one found is clicked.
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == words[1]);
                if (button == null)
                {
                    Console.WriteLine("no shown button is named " + words[1]);
                    continue;
                }
                button.onClick.Invoke();
            }
            // Every accepted command then runs frames: left 3 holds the axis at -1 with a key down
            // for 3 frames, wait 2 runs 2 frames with neither, key runs 1 frame with only the key
            // down, and click runs 1 frame after the button's handler.
            Run(frames, words[0] == "left" ? -1 : words[0] == "right" ? 1 : 0, words[0] != "click" && words[0] != "wait");
            Show();
        }
    }

    // Holds the Horizontal axis, and a key down with it, for the given frames.
    static void Run(int frames, float horizontal, bool keyDown)
    {
        // Both inputs are cleared after the loop, so one command's input never carries into the
        // next; a quit during the frames ends the loop early.
        Input.SetAxis("Horizontal", horizontal);
        Input.anyKey = keyDown;
        for (int i = 0; i < frames && !Application.hasQuit; i++)
        {
            Engine.Step();
        }
        Input.SetAxis("Horizontal", 0);
        Input.anyKey = false;
    }

    // One line of what the screen shows, and once a house the cells of its entrance and bedroom.
    static void Show()
    {
        var parts = new List<string>
        {
            "scene " + SceneManager.loadedBuildIndex,
            "buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name)),
            "texts: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Text>().Select(t => "\"" + t.text + "\""))
        };
        parts.AddRange(UnityEngine.Object.FindObjectsOfType<Image>().Select(i => $"meter {i.fillAmount:0.00}"));
        foreach (var carpet in UnityEngine.Object.FindObjectsOfType<Carpet>())
        {
            var p = carpet.transform.position;
            parts.Add($"carpet ({p.x:0.00}, {p.y:0.00}, {p.z:0.00}) | heading {carpet.transform.eulerAngles.y:0}");
        }
        Console.WriteLine(string.Join(" | ", parts));

        var house = UnityEngine.Object.FindObjectsOfType<HouseGenerator>().FirstOrDefault();
        var transforms = UnityEngine.Object.FindObjectsOfType<Transform>();
        var entrance = transforms.FirstOrDefault(t => t.gameObject.name == "EntranceObjects(Clone)");
        var bedroom = transforms.FirstOrDefault(t => t.gameObject.name == "BedroomObjects(Clone)");
        if (house != null && house != _shownHouse && entrance != null && bedroom != null)
        {
            _shownHouse = house;
            Console.WriteLine($"house: entrance cell {Scenes.Cell(house, entrance.position)}, bedroom cell {Scenes.Cell(house, bedroom.position)}");
        }
    }
}
