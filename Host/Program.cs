// The start of the client outside Unity: Unity's part and no more. Registers what the scenes hold, loads the first
// scene and runs frames until Ctrl+C, Application.Quit, or the limit given by --frames N / --seconds N.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        private const double FrameSeconds = 1.0 / 60.0;

        public static int Main(string[] args)
        {
            long maxFrames = -1;
            double maxSeconds = -1;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--frames")
                    maxFrames = long.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--seconds")
                    maxSeconds = double.Parse(args[++i], CultureInfo.InvariantCulture);
            }

            bool stop = false;
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop = true;
            };

            Scenes.Register();
            Engine.LoadFirstScene(Scenes.First);

            var clock = Stopwatch.StartNew();
            long frames = 0;
            while (!stop && !Engine.QuitRequested && (maxFrames < 0 || frames < maxFrames) && (maxSeconds < 0 || clock.Elapsed.TotalSeconds < maxSeconds))
            {
                double frameStart = clock.Elapsed.TotalSeconds;
                Engine.Frame();
                frames++;
                double rest = FrameSeconds - (clock.Elapsed.TotalSeconds - frameStart);
                if (rest > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
            UnityEngine.Debug.Log("Stopped after " + frames + " frames");
            // as Unity does on quit: every object is destroyed (Singleton's OnDestroy closes the debug server and the net)
            Engine.Reset();
            return 0;
        }
    }
}
