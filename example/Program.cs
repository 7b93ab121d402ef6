/*
 * The start: plays Unity's part for the game. It runs the frame loop, boots the game through the
 * Dispather singleton, and reads the player's commands from standard input, one a line:
 *   screen                      prints the active canvases and what they show
 *   click <label or name>       taps a button
 *   toggle <label or name>      taps a toggle
 *   choose <dropdown> <index>   picks a dropdown option
 *   type <field> <text>         types into an input field
 *   key <KeyCode>               presses a key for one frame
 *   signal <Signal>             dispatches what a scene button would
 *   wait <seconds>              lets the game run
 *   quit                        ends the program
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    const float Frame = 1f / 30f;

    public static void Main()
    {
        Singleton<Dispather>.GetInstance();
        // The menu scene holds the manager of the screens built at run time and the online
        // services' object, which the login window switches on.
        Singleton<RuntimeUIManager>.GetInstance();
        new GameObject("GameSparks").AddComponent<GameSparksUnity>().enabled = false;
        Engine.Step(Frame);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            string[] parts = line.Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            try
            {
                if (!Run(parts[0], arg))
                    break;
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
            Engine.Step(Frame);
        }
        // As Unity at quit, every object is destroyed, so the services close their files.
        Engine.Reset();
    }

    static bool Run(string command, string arg)
    {
        switch (command)
        {
            case "quit":
                return false;
            case "wait":
                Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), Frame);
                break;
            case "screen":
                PrintScreen();
                break;
            case "click":
                Find<Button>(arg).OnPointerClick(new PointerEventData(EventSystem.current));
                break;
            case "toggle":
                Find<Toggle>(arg).OnPointerClick(new PointerEventData(EventSystem.current));
                break;
            case "choose":
                int space = arg.LastIndexOf(' ');
                Find<Dropdown>(arg.Substring(0, space)).value = int.Parse(arg.Substring(space + 1));
                break;
            case "type":
                string[] field = arg.Split(new[] { ' ' }, 2);
                Find<InputField>(field[0]).text = field.Length > 1 ? field[1] : string.Empty;
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "signal":
                Singleton<Dispather>.GetInstance().Signal.Dispatch((Signal)Enum.Parse(typeof(Signal), arg));
                break;
            default:
                Console.WriteLine("? unknown command: " + command);
                break;
        }
        return true;
    }

    /// <summary>
    /// The active control whose object name or label is the given text; "name#2" is the second
    /// of several, in the order screen prints them.
    /// </summary>
    static T Find<T>(string label) where T : Component
    {
        int hash = label.LastIndexOf('#'), nth = 1;
        if (hash > 0 && int.TryParse(label.Substring(hash + 1), out nth))
            label = label.Substring(0, hash);
        else
            nth = 1;
        T found = Shown().SelectMany(go => go.GetComponents<T>())
            .Where(c => c.gameObject.name == label || Label(c) == label).Skip(nth - 1).FirstOrDefault();
        if (found == null)
            throw new ArgumentException("no " + typeof(T).Name + " called " + label);
        return found;
    }

    /// <summary>
    /// The active objects under the root canvases, in the order screen prints them.
    /// </summary>
    static IEnumerable<GameObject> Shown()
    {
        return UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null)
            .SelectMany(c => Below(c.transform));
    }

    static IEnumerable<GameObject> Below(Transform node)
    {
        foreach (Transform child in node)
        {
            if (!child.gameObject.activeSelf)
                continue;
            yield return child.gameObject;
            foreach (GameObject below in Below(child))
                yield return below;
        }
    }

    static string Label(Component control)
    {
        Text text = control.GetComponentInChildren<Text>();
        return text != null ? text.text : null;
    }

    static void PrintScreen()
    {
        var seen = new Dictionary<string, int>();
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null))
        {
            Console.WriteLine("[" + canvas.name + "]");
            foreach (GameObject go in Below(canvas.transform))
            {
                string shown = Describe(go);
                if (shown == null)
                    continue;
                // Controls sharing a name are told apart as name#2, name#3...
                int count;
                seen[go.name] = count = seen.TryGetValue(go.name, out count) ? count + 1 : 1;
                if (!shown.StartsWith("\"") && count > 1)
                    shown = shown.Replace(" " + go.name, " " + go.name + "#" + count);
                Console.WriteLine(new string(' ', Depth(go.transform) * 2) + shown);
            }
        }
    }

    static int Depth(Transform node)
    {
        return node.parent == null ? 0 : 1 + Depth(node.parent);
    }

    static string Describe(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        if (button != null)
            return "button " + go.name + (button.interactable ? "" : " (disabled)");
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
            return "toggle " + go.name + (toggle.isOn ? " [x]" : " [ ]") + (toggle.interactable ? "" : " (disabled)");
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null)
            return "dropdown " + go.name + ": " + string.Join(" | ", dropdown.options.Select((o, i) => (i == dropdown.value ? "*" : "") + o.text));
        InputField input = go.GetComponent<InputField>();
        if (input != null)
            return "field " + go.name + ": " + input.text;
        Text text = go.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
            return "\"" + text.text + "\"";
        return null;
    }
}
