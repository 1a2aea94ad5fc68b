// The device's start: `dotnet run --project stubs/Device [-- --server URL --data DIR]`, then one command a line on stdin.
using System;

namespace Stubs.Device
{
    static class Program
    {
        static int Main(string[] args)
        {
            string server = null, data = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--server")
                {
                    server = args[i + 1];
                }
                else if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            using (var handset = Handset.Start(server, data))
            {
                Console.WriteLine(handset.Do("show"));
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length > 0)
                    {
                        Console.WriteLine("> " + line.Trim());
                        Console.WriteLine(handset.Do(line));
                    }
                }
            }
            return 0;
        }
    }
}
