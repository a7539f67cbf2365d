/*
 * Runs the game from text: Main registers the scene builders and loads Boot, plus a scene named by
 * the first argument. It then prints the screen and reads commands until input ends or a quit
 * line. Run finds each command's target with HostScreen.Find, and three frames then pass before
 * the next line is read.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Solitaire.Host
{
    // The Unity player's part: builds the first scene, then runs one command a line from standard input.
    public static class Program
    {
        const string Help = "commands: click|enter|exit PATH, key KEYCODE, wait SECONDS, set PATH VALUE, focus on|off, screen, quit";

        public static void Main(string[] args)
        {
            SceneRegistry.RegisterAll();
            SceneManager.LoadScene("Boot");
            Player.Frame();
            // Boot is always loaded first; an argument naming Boot does not load it a second time.
            if (args.Length > 0 && args[0] != "Boot")
            {
                SceneManager.LoadScene(args[0]);
                Player.Frame();
            }
            Console.Write(HostScreen.Print());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // e.g. "set A B/C 0.5" splits into set and "A B/C 0.5".
                string[] parts = line.Trim().Split(' ', 2);
                try
                {
                    // Only the parse errors of float.Parse and Enum.Parse are caught; any other
                    // exception ends Main.
                    Run(parts[0], parts.Length > 1 ? parts[1].Trim() : "");
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException)
                {
                    Console.WriteLine("bad value: " + line);
                }
                for (int i = 0; i < 3; i++)
                {
                    Player.Frame();
                }
            }
        }

        static void Run(string command, string arg)
        {
            // A path may contain spaces, so set takes only the text after the last space as its
            // value: "A B/C 0.5" gives path A B/C and value 0.5. Other commands use the whole
            // argument as the path.
            int space = arg.LastIndexOf(' ');
            GameObject go = HostScreen.Find(command == "set" && space > 0 ? arg.Substring(0, space) : arg);
            string value = arg.Substring(space + 1);
            if ((command == "click" || command == "enter" || command == "exit" || command == "set") && go == null)
            {
                Console.WriteLine("no object " + arg);
            }
            else if (command == "click" || command == "enter" || command == "exit")
            {
                (command == "click" ? (Action<GameObject>)Player.Click : command == "enter" ? Player.Enter : Player.Exit)(go);
            }
            else if (command == "set" && go.GetComponent<Slider>() != null)
            {
                go.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
            }
            else if (command == "set" && go.GetComponent<Toggle>() != null)
            {
                // Only on, true and 1 switch the toggle on; any other value switches it off.
                go.GetComponent<Toggle>().isOn = value == "on" || value == "true" || value == "1";
            }
            else if (command == "focus" && (arg == "on" || arg == "off"))
            {
                Player.Focus(arg == "on");
            }
            else if (command == "key")
            {
                // The match ignores case, so key space gives KeyCode.Space.
                Player.PressKey(Enum.Parse<KeyCode>(arg, true));
            }
            else if (command == "wait")
            {
                Player.Run(float.Parse(arg, CultureInfo.InvariantCulture));
            }
            else if (command == "screen")
            {
                Console.Write(HostScreen.Print());
            }
            else if (command != "")
            {
                // set also ends here when its object has neither a Slider nor a Toggle, and so
                // does focus with anything but on or off.
                Console.WriteLine(Help);
            }
        }
    }
}
