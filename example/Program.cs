/*
 * Starts the example host: Data.txt goes to the folder named on the command line, else the
 * working folder. Reads one command a line until Application.Quit is called or the input ends.
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host(Path.GetFullPath(args.Length > 0 ? args[0] : "."));
        Console.WriteLine(Host.Screen());
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
                Console.WriteLine("> " + line + Environment.NewLine + host.Run(line));
        }
    }
}
