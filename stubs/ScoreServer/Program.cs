// Stand-in for the game's score server: the console program around Server.
using System;
using System.IO;
using System.Threading;

namespace ScoreServer
{
    public static class Program
    {
        // Arguments: [port] [badwordsfile]. Runs until killed.
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : Server.DefaultPort;
            string words = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "badwords.txt");
            var server = new Server(port, words);
            server.Start();
            Console.WriteLine(server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
