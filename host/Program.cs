using System;
using System.Collections.Generic;

namespace AirHockey.Host
{
    /// <summary>
    /// Starts the game: dotnet run --project host [-- --prefs FILE], then reads commands, one a
    /// line, from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefsFile = "playerprefs.xml";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--prefs")
                    prefsFile = args[i + 1];
            }
            new Game(prefsFile, Console.Out).Run(ReadLines());
            return 0;
        }

        static IEnumerable<string> ReadLines()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                yield return line;
        }
    }
}
