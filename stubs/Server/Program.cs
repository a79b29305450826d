// The content server stand-in's entry point: dotnet run --project stubs/Server -- --port PORT --data DIR
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            string data = ".";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--data":
                        data = args[i + 1];
                        break;
                }
            }
            ContentServer server = new ContentServer(port, data);
            Console.WriteLine("serving " + System.IO.Path.GetFullPath(data) + " on http://127.0.0.1:" + server.port + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
