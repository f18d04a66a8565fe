/*
 * Reads paired options, starts a Host on the save and server folders, feeds it input lines until
 * the game ends or input runs out, then quits it. With piped input, frames run only through
 * commands. At a terminal, a reader thread queues lines while the main loop advances the game by
 * real elapsed time.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Directory.GetCurrentDirectory(), "save");
            string server = Path.Combine(Directory.GetCurrentDirectory(), "server");
            string[] facebook = null;
            int seed = Environment.TickCount;
            // Options come in pairs, so a trailing lone argument is skipped, and any unknown
            // option prints usage and exits with 2. Without --seed, each run seeds from the tick
            // count.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
                else if (args[i] == "--server") server = args[i + 1];
                else if (args[i] == "--facebook") facebook = args[i + 1].Split(',');
                else
                {
                    Console.Error.WriteLine("usage: example [--data DIR] [--seed N] [--server DIR] [--facebook NAME[,FRIEND...]]");
                    return 2;
                }
            }
            var host = new Host(data, seed, DateTime.Now, Console.Out, server, facebook);
            host.Start();
            if (Console.IsInputRedirected)
            {
                // Only the commands run frames, so a script gives the same run every time.
                string line;
                while (!host.Ended && (line = Console.ReadLine()) != null) host.Execute(line);
            }
            else
            {
                // At a terminal the game also lives at its own pace between commands.
                var lines = new BlockingCollection<string>();
                // The thread is a background thread, so a blocked ReadLine never keeps the process
                // alive. At end of input, CompleteAdding lets the loop below finish.
                var reader = new Thread(() =>
                {
                    string line;
                    while ((line = Console.ReadLine()) != null) lines.Add(line);
                    lines.CompleteAdding();
                }) { IsBackground = true };
                reader.Start();
                var clock = Stopwatch.StartNew();
                while (!host.Ended && !lines.IsCompleted)
                {
                    // Waits at most one frame for a line. On timeout the host advances by the real
                    // time since the last step; both paths restart the clock.
                    if (lines.TryTake(out string line, (int)(Host.FrameSeconds * 1000)))
                    {
                        host.Execute(line);
                        clock.Restart();
                    }
                    else
                    {
                        host.Wait((float)clock.Elapsed.TotalSeconds);
                        clock.Restart();
                    }
                }
            }
            host.Quit();
            return 0;
        }
    }
}
