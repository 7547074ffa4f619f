// The start: boots the game in the engine stand-in and plays an input script.
//   N [Button ...] [Axis=value ...]   runs N frames holding exactly those
//   show                              prints the screen dump
//   # ...                             a comment
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // No argument or "-" reads the script from standard input.
        TextReader script = args.Length == 0 || args[0] == "-" ? Console.In : new StreamReader(args[0]);
        GameHost.Boot();
        string line;
        while ((line = script.ReadLine()) != null)
        {
            // A '#' anywhere starts a comment running to the end of the line.
            int hash = line.IndexOf('#');
            // A null separator array splits on any whitespace.
            string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "show")
            {
                foreach (string shown in Engine.Dump()) Console.WriteLine(shown);
                continue;
            }
            // Any line whose first word is neither show nor a number ends the run with exit code
            // 2.
            if (!int.TryParse(words[0], out int frames))
            {
                Console.Error.WriteLine("not an input line: " + line);
                return 2;
            }
            List<string> buttons = new List<string>();
            Dictionary<string, float> axes = new Dictionary<string, float>();
            for (int i = 1; i < words.Length; i++)
            {
                // A word with exactly one '=' is an axis; any other word, "a=b=c" included, is a
                // button name.
                string[] pair = words[i].Split('=');
                // Invariant culture, so "0.5" parses the same on any system locale.
                if (pair.Length == 2) axes[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
                else buttons.Add(words[i]);
            }
            // Input is set once and held for all N frames; the next line replaces it wholesale.
            Engine.SetInput(buttons, axes);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
                // Checked after every frame; a quit prints "quit" and returns 0 without reading
                // the rest.
                if (Engine.QuitRequested)
                {
                    Console.WriteLine("quit");
                    return 0;
                }
            }
        }
        return 0;
    }
}
