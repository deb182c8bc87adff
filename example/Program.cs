using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads the game's scenes on the engine stand-in, then reads one command a line from standard input
/// (tap N, tap NAME, wait SECONDS, key Escape) and prints the screen after each. End of input quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dungeon-crawler", "prefs.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
        Console.WriteLine("Progress is kept in " + Path.GetFullPath(prefs));
        Host.Start(prefs);
        Host.Print(Console.Out);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string error = Host.Command(line);
            if (error.Length > 0) Console.WriteLine(error);
            if (!Engine.quit) Host.Print(Console.Out);
        }
        if (!Engine.quit) PlayerPrefs.Save();   // the end of input ends the game: its prefs are written, as at a quit
        Console.WriteLine(Engine.quit ? "The game quit." : "End of input.");
    }
}
