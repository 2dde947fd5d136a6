// dotnet run --project example -- FOLDER [--android]: plays the game on the console, one command a line.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0 || args[0].StartsWith("-"))
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- FOLDER [--android]");
            return 2;
        }
        var host = new Host(args[0], Array.IndexOf(args, "--android") >= 0);
        Console.Write(host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!host.Do(line)) break;
            Console.Write(host.Screen());
        }
        return 0;
    }
}
