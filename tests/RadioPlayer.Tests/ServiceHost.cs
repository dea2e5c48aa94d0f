/*
 * Runs a service executable under mono as a child process, gathers its standard output lines into
 * a list shared across threads, and lets tests poll that list for expected text. Construction
 * starts the process and waits for a "listening" line. Dispose kills the process.
 */
namespace RadioPlayer.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    ///     Runs the Norvavel service stand-in as its own process and keeps its console lines
    /// </summary>
    public class ServiceHost : IDisposable
    {
        private readonly List<string> lines = new List<string>();
        private Process process;

        public ServiceHost()
        {
            this.Start();
        }

        public void Start()
        {
            // Emptying the list first keeps lines from an earlier run from satisfying the wait
            // below.
            this.Clear();
            this.process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NorvavelService.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // This handler runs on a background thread, so list access is locked; Data can be null
            // when the stream ends, which Has skips.
            this.process.OutputDataReceived += (sender, e) => { lock (this.lines) { this.lines.Add(e.Data); } };
            this.process.BeginOutputReadLine();
            this.WaitFor("listening");
        }

        public void Stop()
        {
            this.process.Kill();
            // Waiting after Kill ensures the process has exited before Start can launch another.
            this.process.WaitForExit();
        }

        /// <summary>
        ///     Waits a while for a console line holding the text
        /// </summary>
        /// <returns>Returns whether such a line came</returns>
        public bool WaitFor(string text)
        {
            // Up to 50 checks, 100 ms apart (about five seconds), stopping early on a match.
            for (int i = 0; i < 50 && !this.Has(text); i++)
            {
                Thread.Sleep(100);
            }

            return this.Has(text);
        }

        private bool Has(string text)
        {
            lock (this.lines)
            {
                return this.lines.Any(line => line != null && line.Contains(text));
            }
        }

        public void Clear()
        {
            lock (this.lines)
            {
                this.lines.Clear();
            }
        }

        public void Dispose()
        {
            this.Stop();
        }
    }
}
