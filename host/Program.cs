using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// The start: plays the Unity player's part. Reads one command a line from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(AppContext.BaseDirectory, "save");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            var host = new GameHost(data, Console.Out);
            host.Start();
            string line;
            while ((line = Console.ReadLine()) != null && host.Run(line))
            {
            }
            host.Quit();
            return 0;
        }
    }
}
