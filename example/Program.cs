using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the game with the engine stand-in, reading one command a line from standard input:
/// press KEY, hold KEY, release KEY, axis Horizontal|Vertical VALUE, wait SECONDS,
/// click Type.Method, choose N. Prints a status line after each: the loaded scene, the debug text
/// and the other live texts.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Start();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                Run(words);
            }
            catch (Exception)
            {
                Console.WriteLine("cannot run: " + line);
            }
            GameManager g = GameManager.instance;
            string texts = string.Concat(UnityEngine.Object.FindObjectsOfType<TMP_Text>()
                .Where(t => !g || t != g.debugText).Select(t => " | " + t.gameObject.name + ": " + t.text));
            Console.WriteLine("[" + SceneManager.loaded.LastOrDefault() + "] " + (g ? g.debugText.text.Replace("\n", " | ") : "") + texts);
        }
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "press":
                Input.SetKey(Key(words[1]), true);
                Scenes.Frame();
                Input.SetKey(Key(words[1]), false);
                break;
            case "hold":
            case "release":
                Input.SetKey(Key(words[1]), words[0] == "hold");
                Scenes.Frame();
                break;
            case "axis":
                Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                Scenes.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                string[] parts = words[1].Split('.');
                Type type = typeof(GameManager).Assembly.GetType(parts[0]);
                UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(type);
                type.GetMethod(parts[1], Type.EmptyTypes).Invoke(target, null);
                break;
            case "choose":
                GameManager.instance.debugSceneDropdown.value = int.Parse(words[1]);
                break;
            default:
                throw new ArgumentException(words[0]);
        }
    }

    static KeyCode Key(string name)
    {
        return Enum.Parse<KeyCode>(name);
    }
}
