using System;
using System.IO;

/// <summary>
/// The start: dotnet run --project example [-- --data DIR] [--fast] [--seed N], then typed commands,
/// one a line (see README). --data is where the stored data lives (a new folder is a first launch).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = "data";
        bool fast = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--fast") fast = true;
            else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i]));
        }
        var host = new Host(Path.GetFullPath(data)) { RealTime = !fast };
        string line;
        while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            host.Run(line.Trim());
        }
        if (!UnityEngine.Engine.QuitRequested) UnityEngine.Engine.Quit();
        return 0;
    }
}
