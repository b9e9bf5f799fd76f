using System;
using System.IO;
using System.Threading;
using StubServices;
using Xunit;

// The parts keep process-wide state (the logger, the default proxy, the dialog instance), so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One stand-in server for the whole test run, with this process's requests routed to it and
    /// the browser stand-in on PATH.
    /// </summary>
    public static class Stubs
    {
        private static readonly Lazy<StubServer> _server = new Lazy<StubServer>(() =>
        {
            StubServer server = StubServer.Start();
            server.RouteThisProcess();
            string repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Stubs).Assembly.CodeBase).LocalPath), "..", "..", ".."));
            Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs", "bin") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("IEXPLORE_LOG", BrowserLog);
            return server;
        });

        public static StubServer Server
        {
            get { return _server.Value; }
        }

        /// <summary>
        /// The file where the browser stand-in records the URLs it is given.
        /// </summary>
        public static readonly string BrowserLog = Path.Combine(Path.GetTempPath(), "iexplore-tests-" + Guid.NewGuid().ToString("N") + ".log");

        public static string[] BrowserUrls()
        {
            return File.Exists(BrowserLog) ? File.ReadAllLines(BrowserLog) : new string[0];
        }

        /// <summary>
        /// Waits up to ten seconds, or the seconds given, for a condition, then asserts it.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what, int seconds = 10)
        {
            for (int i = 0; i < seconds * 20 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition(), "waited for: " + what);
        }

        /// <summary>
        /// A 16 kHz, 16-bit mono WAV: one tone per part, each part as loud as its amplitude.
        /// </summary>
        public static byte[] Wav(params short[] amplitudes)
        {
            const int rate = 16000;
            int perPart = rate / 2;
            var data = new MemoryStream();
            var writer = new BinaryWriter(data);
            foreach (short amplitude in amplitudes)
            {
                for (int i = 0; i < perPart; i++)
                {
                    writer.Write((short)(amplitude * Math.Sin(2 * Math.PI * 440 * i / rate)));
                }
            }
            byte[] samples = data.ToArray();
            var wav = new MemoryStream();
            var w = new BinaryWriter(wav);
            w.Write("RIFF".ToCharArray()); w.Write(36 + samples.Length); w.Write("WAVE".ToCharArray());
            w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(samples.Length); w.Write(samples);
            return wav.ToArray();
        }
    }
}
