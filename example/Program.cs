using System;
using UnityEngine;

// The start: loads the scene, then turns each typed line into a command until EOF or `quit`.
public static class Program
{
    public static void Main()
    {
        Scene.Load();
        Console.WriteLine(Commands.Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string result = Commands.Run(line);
            if (result != "") Console.WriteLine(result);
            if (line.Trim() == "quit") return;
        }
        Engine.Quit();
    }
}
