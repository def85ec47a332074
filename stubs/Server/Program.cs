// Stand-in for the game's live master, verification and game servers: starts them until Ctrl+C.
using System;
using System.Threading;

internal static class Program
{
    private static void Main(string[] args)
    {
        using (StandInServer server = new StandInServer(args))
        {
            server.Start();
            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                quit.Set();
            };
            quit.WaitOne();
        }
    }
}
