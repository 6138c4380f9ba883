using System;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would, in the menu (build index 1), then reads the player's typed
/// lines until the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Assets.Load();
        Scenes.Register();
        Engine.LoadScene(1);
        Engine.RunFrame();
        Console.WriteLine("Menu. Lines: press Type.Method, stick DIRECTION, wait SECONDS, net lan|none, show");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string output = Commands.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
    }
}
