// The host's entry point: what Android's launcher and activity manager do for the app.
using System;
using System.IO;

namespace AndroidHost
{
    static class Program
    {
        static int Main(string[] args)
        {
            var host = new Host(Console.Out);
            Console.SetOut(Console.Error);
            TextReader input = Console.In;
            int i = 0;
            for (; i < args.Length && args[i].StartsWith("--"); i++)
            {
                switch (args[i])
                {
                    case "--data": host.DataDir = args[++i]; break;
                    case "--mic": host.MicFile = args[++i]; break;
                    case "--tv": host.Television = true; break;
                    case "--script": input = new StreamReader(args[++i]); break;
                    default: Console.Error.WriteLine("usage: AndroidHost [--data DIR] [--mic FILE] [--tv] [--script FILE] [ACTIVITY [key=value ...]]"); return 2;
                }
            }
            host.Launch(i < args.Length ? args[i] : null, args[Math.Min(i + 1, args.Length)..]);
            host.Run(input);
            // the app's own threads (P2P) are foreground threads: the process ends here, as Android ends the app's
            Environment.Exit(0);
            return 0;
        }
    }
}
