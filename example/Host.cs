/*
 * The example host: does the engine's part of loading scenes and driving frames, and plays the
 * game from typed commands. After each command it shows the screen: every active Text and Image
 * fill by object name, and the scene's objects counted by name.
 */
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
    public Host(string dataPath)
    {
        // Engine state is static and shared, so it is cleared first; then prefabs are registered
        // before any scene is built, because a scene's scripts can load them through Resources
        // from their first frame.
        Engine.Reset();
        Prefabs.Register();
        SceneManager.Register("Menu", Scenes.Menu);
        SceneManager.Register("Stage1", () => Scenes.Stage(1));
        SceneManager.Register("Stage2", () => Scenes.Stage(2));
        // The name Stage3 builds the results scene, so whatever loads the stage after Stage2 gets
        // the name entry screen.
        SceneManager.Register("Stage3", Scenes.Results);
        Application.persistentDataPath = dataPath;
        // LoadScene only marks the scene as pending. Frame 1 ends by building Menu, and frame 2
        // runs Start and the first Update of its objects.
        SceneManager.LoadScene("Menu");
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
        }
    }

    public string Run(string command)
    {
        // The line splits at the first space only, so "type Ann Lee" gives the command "type" and
        // the argument "Ann Lee".
        string[] words = command.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                Frames(int.Parse(arg));
                break;
            // For "hold UpArrow,Space 30", both keys stay down for 30 frames. They are then
            // released and one more frame runs, so GetKeyUp is true in that frame. Without a frame
            // count, parts[1] throws.
            case "hold":
                string[] parts = arg.Split(' ');
                KeyCode[] keys = parts[0].Split(',').Select(Enum.Parse<KeyCode>).ToArray();
                Array.ForEach(keys, key => Input.SetKey(key, true));
                Frames(int.Parse(parts[1]));
                Array.ForEach(keys, key => Input.SetKey(key, false));
                Frames(1);
                break;
            case "click":
                // The argument is both an object name for GameObject.Find and the name of a public
                // UiManager method. "click ButtonPlay" calls UiManager.ButtonPlay only while an
                // object named ButtonPlay is found.
                UiManager ui = Object.FindObjectsOfType<UiManager>().FirstOrDefault();
                var method = typeof(UiManager).GetMethod(arg);
                if (GameObject.Find(arg) == null || ui == null || method == null)
                    return "no button " + arg + " is shown";
                method.Invoke(ui, null);
                Frames(1);
                break;
            case "type":
                InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault();
                if (field == null)
                    return "no input field is shown";
                // No frame runs, so the field holds the text until the next command steps frames.
                field.text = arg;
                break;
            case "dropdown":
                TMP_Dropdown[] dropdowns = Object.FindObjectsOfType<TMP_Dropdown>();
                DropdownSample sample = Object.FindObjectsOfType<DropdownSample>().FirstOrDefault();
                if (sample == null)
                    return "no dropdown sample in this scene";
                string[] values = arg.Split(' ');
                // Values go to the first two TMP_Dropdowns in the order FindObjectsOfType returns
                // them. Fewer than two dropdowns throws.
                dropdowns[0].value = int.Parse(values[0]);
                dropdowns[1].value = int.Parse(values[1]);
                sample.OnButtonClick();
                break;
            case "digits":
                // These two return the validated text instead of the screen, and run no frame.
                return Validate(new TMP_DigitValidator(), arg);
            case "phone":
                return Validate(new TMP_PhoneNumberValidator(), arg);
            default:
                return "unknown command: " + command;
        }
        return Screen();
    }

    // Feeds the characters one at a time, as TMP's input field does.
    static string Validate(TMP_InputValidator validator, string typed)
    {
        // The validator grows text through ref, and pos follows the caret, as each character is
        // offered in turn.
        string text = "";
        int pos = 0;
        foreach (char ch in typed)
        {
            validator.Validate(ref text, ref pos, ch);
        }
        return text;
    }

    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (Component c in Object.FindObjectsOfType<Component>())
        {
            // A Text or TextMeshProUGUI shows its text, and an Image shows its fill with two
            // decimals, so 0.5 prints as 0.50. Any other component gives null and adds no line.
            string shown = c is Text text ? text.text : c is TextMeshProUGUI tmp ? tmp.text : c is Image image ? image.fillAmount.ToString("0.00") : null;
            if (shown != null)
                screen.AppendLine(c.name + ": " + shown.Replace("\n", " / "));
        }
        // Only root objects are counted, grouped by name. The six spawners of a stage print as
        // "Spawner x6" until some are gone.
        var roots = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).GroupBy(t => t.name);
        screen.Append("objects: " + string.Join(", ", roots.Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
        return screen.ToString();
    }
}
