using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Lync.Model;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Every test class is in this collection, so the stand-ins stop after the last one.</summary>
    [CollectionDefinition("StandIns")]
    public class StandInsCollection : ICollectionFixture<StandInsCollection>, IDisposable
    {
        public void Dispose()
        {
            StandIns.Stop();
        }
    }

    /// <summary>
    /// Starts the Lync client stand-in and the Virtual Office stand-in once for the run, on their
    /// default address, with their files in a folder of the run's own.
    /// </summary>
    internal static class StandIns
    {
        public const string Url = "http://localhost:8470/";
        public const string S4BKey = @"Software\zaltatro Virtual Office\S4B";
        public static readonly string Root = FindRoot();
        /// <summary>
        /// For a base directory "/src/tests/bin/Debug/" under Root "/src", Build is "bin/Debug/".
        /// That relative folder locates each stub and the program.
        /// </summary>
        public static readonly string Build = AppDomain.CurrentDomain.BaseDirectory.Substring(Path.Combine(Root, "tests").Length + 1);
        /// <summary>
        /// A unique folder per run keeps files left by earlier runs out of this one.
        /// </summary>
        public static readonly string Data = Path.Combine(Path.GetTempPath(), "stand-ins-" + Guid.NewGuid().ToString("N"));
        private static Process _lync;
        private static Process _office;

        static StandIns()
        {
            // Under Mono, Application.Exit (OK and Cancel of the settings window) posts its quit
            // message to the thread that first used the display: let that be one that runs no
            // message loop, so no later window of the run sees it.
            var displayReady = new ManualResetEvent(false);
            // A background thread does not keep the process alive, and sleeping forever holds it
            // without ever pumping messages.
            new Thread(() => { Application.DoEvents(); displayReady.Set(); Thread.Sleep(Timeout.Infinite); }) { IsBackground = true }.Start();
            // Waits until that thread has claimed the display before any other code touches it.
            displayReady.WaitOne();
            Directory.CreateDirectory(Data);
            File.Copy(Path.Combine(Root, "stubs", "VirtualOffice", "user.json"), Path.Combine(Data, "user.json"));
            // Each line holds '|'-separated fields: a SIP address, the names, then Type=value
            // phone entries.
            File.WriteAllLines(Path.Combine(Data, "contacts.txt"), new[]
            {
                "sip:alice@example.com|Alice|Smith|WorkPhone=+1 (212) 555-0100|MobilePhone=+1 212 555 0101|Lync=sip:alice@example.com|Invalid=+1 212 555 0102|OtherPhone=n/a",
                "sip:bob@example.com|Bob|Jones"
            });
            // Set in this process's environment so every child started later inherits it, and
            // tests can read it back.
            Environment.SetEnvironmentVariable("LYNC_STANDIN_STATE", Path.Combine(Data, "lync-state.txt"));
            // MONO_IOMAP=all makes Mono's file access, in this process and the children, tolerant
            // of letter case and path separators.
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            _office = Start("mono", Quote(Path.Combine(Root, "stubs", "VirtualOffice", Build, "VirtualOffice.exe")) + " " + Url + " " + Quote(Data));
            StartLync();
            // The softphone counts as ready once its calls endpoint answers; Get returns null
            // until then.
            Assert.True(WaitFor(() => Get("vod/calls") != null, 10000), "Virtual Office stand-in did not start");
        }

        public static void Touch() { }

        public static void Stop()
        {
            // The client is stopped with a wait for its exit, while the softphone is killed
            // without waiting.
            StopLync();
            _office.Kill();
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "zaltatroLyncIntegration.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        private static string Quote(string path)
        {
            return "\"" + path + "\"";
        }

        public static Process Start(string program, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            // An empty handler plus BeginOutputReadLine keeps draining stdout, so a child that
            // writes a lot does not block on a full pipe.
            process.OutputDataReceived += delegate { };
            process.BeginOutputReadLine();
            return process;
        }

        public static void StartLync()
        {
            // Each start replaces _lync, so StopLync and Lync act on the newest client process.
            _lync = Start(Path.Combine(Root, "stubs", "LyncClient", Build, "lync"), Quote(Path.Combine(Data, "contacts.txt")));
            Assert.True(WaitFor(() => StateReady(), 10000), "Lync client stand-in did not start");
        }

        private static bool StateReady()
        {
            // A missing client or a failed connection both read as not ready yet.
            try { return LyncClient.GetClient().State == ClientState.SignedIn; }
            catch (ClientNotFoundException) { return false; }
            catch (IOException) { return false; }
        }

        public static void StopLync()
        {
            if (_lync != null && !_lync.HasExited)
            {
                _lync.Kill();
                // Waiting for the exit keeps a following StartLync from overlapping the dying
                // process.
                _lync.WaitForExit();
            }
        }

        /// <summary>Types a command at the Lync client stand-in, as a person would.</summary>
        public static void Lync(string command)
        {
            _lync.StandardInput.WriteLine(command);
        }

        public static void SetPresence(string availability, string activityId)
        {
            Lync("presence " + availability + " " + activityId);
            // Only the activity id is awaited, not the availability.
            Assert.True(WaitFor(() => ActivityId() == activityId, 5000));
        }

        public static string ActivityId()
        {
            return (string)LyncClient.GetClient().Self.Contact.GetContactInformation(ContactInformationType.ActivityId);
        }

        public static ContactAvailability Availability()
        {
            return (ContactAvailability)LyncClient.GetClient().Self.Contact.GetContactInformation(ContactInformationType.Availability);
        }

        public static string Get(string path)
        {
            try
            {
                using (var client = new WebClient())
                    return client.DownloadString(Url + path);
            }
            catch (WebException)
            {
                // null stands for any failure: unreachable host or an error status.
                return null;
            }
        }

        /// <summary>A person's control at the softphone stand-in: end, meeting, signout, signin.</summary>
        public static void Softphone(string control)
        {
            using (var client = new WebClient())
                client.UploadString(Url + "vod/control/" + control, "");
        }

        public static void SetS4B(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(S4BKey))
            {
                // A null value deletes the name, with no error if it is already absent.
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
        }

        public static string GetS4B(string name)
        {
            // Returns null when the key or the value is missing, or when the value is not a
            // string.
            using (var key = Registry.CurrentUser.OpenSubKey(S4BKey))
                return key?.GetValue(name) as string;
        }

        /// <summary>Waits for the condition, letting windows of this thread handle their messages.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                // DoEvents lets forms on the calling thread handle their messages, so the UI
                // changes the condition waits on can happen. The condition is always checked at
                // least once.
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>The newest feedback upload the stand-in saved, or null.</summary>
        public static string LatestFeedback()
        {
            string folder = Path.Combine(Data, "feedback");
            // The last folder name in sort order is taken as the newest upload.
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).OrderBy(d => d).LastOrDefault() : null;
        }
    }
}
