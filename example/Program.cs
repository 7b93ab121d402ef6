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
        // The menu scene holds the manager of the screens built at run time.
        Singleton<RuntimeUIManager>.GetInstance();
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
    /// The active control whose object name or label is the given text.
    /// </summary>
    static T Find<T>(string label) where T : Component
    {
        T found = UnityEngine.Object.FindObjectsOfType<T>()
            .FirstOrDefault(c => c.gameObject.name == label || Label(c) == label);
        if (found == null)
            throw new ArgumentException("no " + typeof(T).Name + " called " + label);
        return found;
    }

    static string Label(Component control)
    {
        Text text = control.GetComponentInChildren<Text>();
        return text != null ? text.text : null;
    }

    static void PrintScreen()
    {
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null))
        {
            Console.WriteLine("[" + canvas.name + "]");
            Print(canvas.transform, 1);
        }
    }

    static void Print(Transform node, int depth)
    {
        foreach (Transform child in node)
        {
            if (!child.gameObject.activeSelf)
                continue;
            string shown = Describe(child.gameObject);
            if (shown != null)
                Console.WriteLine(new string(' ', depth * 2) + shown);
            Print(child, depth + 1);
        }
    }

    static string Describe(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        if (button != null)
            return "button " + go.name + (button.interactable ? "" : " (disabled)");
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
            return "toggle " + go.name + (toggle.isOn ? " [x]" : " [ ]");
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
