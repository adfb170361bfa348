// The start program: builds the first scene, runs frames, and between frames carries out the typed lines.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Logging stays quiet unless AK_LOG is exactly "1".
            Debug.Quiet = Environment.GetEnvironmentVariable("AK_LOG") != "1";
            var lines = new BlockingCollection<string>();
            // Input is read on a background thread so a blocking ReadLine never stalls frames and
            // cannot keep the process alive.
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            Scenes.Start();
            while (!Application.QuitRequested)
            {
                Shell.RunFor(0);
                // IsCompleted turns true only after input ends and every queued line has been
                // taken.
                if (lines.IsCompleted) break;
                // TryTake does not wait, so frames keep running while no line is queued.
                if (!lines.TryTake(out var line)) continue;
                var output = Shell.Execute(line);
                if (output == null) break;
                Console.Write(output);
                Console.Out.Flush();
            }
            return 0;
        }
    }
}
