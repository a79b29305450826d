// The start's entry point: dotnet run --project stubs/Player [options] [command file]
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string commandFile = Host.Setup(args);
            Host.Start();
            TextReader input = commandFile == null ? Console.In : new StreamReader(commandFile);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                try
                {
                    if (!Host.Execute(line))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }
    }
}
