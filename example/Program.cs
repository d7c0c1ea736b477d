// The start: plays the host's part (scene load, frames, the device's input) for one scene.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        // The scene name must be one of Scenes.Names; otherwise usage is printed and the exit code
        // is 1.
        if (args.Length < 1 || Array.IndexOf(Scenes.Names, args[0]) < 0)
        {
            Console.WriteLine("usage: Player.exe " + string.Join("|", Scenes.Names) + " [WIDTH HEIGHT]");
            return 1;
        }
        Console.OutputEncoding = new System.Text.UTF8Encoding(false);
        // Width and height are read only when both follow the scene name; otherwise the screen is
        // 1024 by 768.
        Host.SetScreen(args.Length > 2 ? int.Parse(args[1]) : 1024, args.Length > 2 ? int.Parse(args[2]) : 768);
        string dir = Environment.GetEnvironmentVariable("PLAYER_DATA");
        if (string.IsNullOrEmpty(dir))
            dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".player_data");
        Directory.CreateDirectory(dir);
        Host.SetPersistentDataPath(dir);
        Scenes.Build(args[0]);
        Host.Frame();
        string line;
        // End of input runs quit as well, so Host.Quit is reached either way.
        while ((line = Console.ReadLine()) != null)
            if (!Commands.Run(line))
                return 0;
        Commands.Run("quit");
        return 0;
    }
}
