using System;

namespace Host
{
    public static class Program
    {
        /// <summary>Options: --data DIR (persistentDataPath and PlayerPrefs), --seed N, --server URL. Commands come on standard input.</summary>
        public static int Main(string[] args)
        {
            string data = "playerdata", server = null;
            int seed = 1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--seed": seed = int.Parse(args[i + 1]); break;
                    case "--server": server = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Host [--data DIR] [--seed N] [--server URL] < commands"); return 2;
                }
            }
            new GameHost(data, seed, server).Run(Console.In);
            return 0;
        }
    }
}
