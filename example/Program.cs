// The Unity player's part: lays out the start scene (argument N: level N, none: the main menu), runs frames and
// plays the commands read from standard input, one a line.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Sets Scenes.Load as the engine's scene loader, builds the start scene from the first argument
/// (no argument means 0, the main menu; a non-numeric one makes int.Parse throw) and runs half a
/// second of frames. It then reads standard input until the input ends, a quit command arrives or
/// Engine.quitRequested is set. Each line that is not blank or "#"-prefixed is echoed after "&gt; "
/// and split at its first space into a command and an argument. tap and doubletap reach only
/// objects that Scenes.Find returns and that are active in the hierarchy. key sets the input and
/// runs one frame, wait runs invariant-culture seconds, dump prints Scenes.Dump, and anything else
/// prints the help text.
/// </summary>
static class Program
{
    const string Help = "Commands: tap NAME | doubletap NAME | key Escape|Backspace | wait SECONDS | dump [NAME] | quit";

    static void Main(string[] args)
    {
        Engine.sceneLoader = Scenes.Load;
        Scenes.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
        Engine.Run(0.5f);

        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "tap":
                case "doubletap":
                    GameObject go = Scenes.Find(arg);
                    if (go == null) Console.WriteLine("No object named " + arg);
                    else if (!go.activeInHierarchy) Console.WriteLine(arg + " is not on screen");
                    else if (parts[0] == "tap") TouchScript.Touch.Tap(go);
                    else TouchScript.Touch.DoubleTap(go);
                    break;
                case "key":
                    if (Enum.TryParse(arg, true, out KeyCode key))
                    {
                        Input.SetKey(key);
                        Engine.Frame();
                    }
                    else Console.WriteLine("Unknown key " + arg);
                    break;
                case "wait":
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Engine.Run(seconds);
                    else Console.WriteLine("wait needs seconds, e.g. wait 1.5");
                    break;
                case "dump":
                    GameObject from = arg.Length > 0 ? Scenes.Find(arg) : null;
                    if (arg.Length > 0 && from == null) Console.WriteLine("No object named " + arg);
                    else if (from != null && !from.activeInHierarchy) Console.WriteLine(arg + " is not on screen");
                    else Console.Write(Scenes.Dump(from));
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
    }
}
