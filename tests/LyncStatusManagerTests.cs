using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using Microsoft.Lync.Model;
using Xunit;
using LyncStatusManagerProgram = LyncStatusManager.LyncStatusManager;

namespace Tests
{
    /// <summary>
    /// LyncStatusManager runs as its own process, as its users start it, with the stand-ins as its
    /// hosts; its rules are called directly.
    /// </summary>
    [Collection("StandIns")]
    public class LyncStatusManagerTests : IDisposable
    {
        /// <summary>
        /// Filled by the process's output-event thread and drained by WaitForLine on the test
        /// thread; BlockingCollection makes that hand-over thread-safe.
        /// </summary>
        private readonly BlockingCollection<string> _output = new BlockingCollection<string>();
        private Process _program;

        public LyncStatusManagerTests()
        {
            StandIns.Touch();
            StandIns.Softphone("end");
            StandIns.SetS4B("PollingEnabled", "1");
            StandIns.SetS4B("PollingInterval", "1000");
            StandIns.SetS4B("ConsoleVisible", "1");
            StandIns.SetPresence("Free", "Free");
        }

        public void Dispose()
        {
            if (_program != null && !_program.HasExited)
                _program.Kill();
            StandIns.Softphone("end");
            // null deletes the value instead of storing an empty string.
            StandIns.SetS4B("ConsoleVisible", null);
        }

        private void StartProgram(string lyncState = null)
        {
            string exe = Path.Combine(StandIns.Root, "LyncStatusManager", StandIns.Build, "LyncStatusManager.exe");
            // stdin is redirected so a test can type a line that ends the program; stdout is
            // redirected so printed lines can be matched.
            var startInfo = new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(exe),
            };
            // Overrides the client state-file path for this child only; otherwise it inherits the
            // path set by StandIns.
            if (lyncState != null)
                startInfo.EnvironmentVariables["LYNC_STANDIN_STATE"] = lyncState;
            _program = Process.Start(startInfo);
            // The handler is attached before BeginOutputReadLine so no early line is lost, and the
            // null that marks the end of the stream is skipped.
            _program.OutputDataReceived += (sender, e) => { if (e.Data != null) _output.Add(e.Data); };
            _program.BeginOutputReadLine();
        }

        private void WaitForLine(string line)
        {
            string read;
            // Each TryTake waits up to 20 s for the next line and non-matching lines are thrown
            // away. The loop ends on a match or after 20 s with no output at all.
            while (_output.TryTake(out read, 20000))
                if (read == line)
                    return;
            Assert.Fail("LyncStatusManager did not print: " + line);
        }

        private static void WaitForPresence(ContactAvailability availability, string activityId)
        {
            // The message arguments are evaluated after WaitFor returns, so a failure reports the
            // last presence seen.
            Assert.True(StandIns.WaitFor(() => StandIns.Availability() == availability && StandIns.ActivityId() == activityId, 10000),
                "presence stayed " + StandIns.Availability() + " (" + StandIns.ActivityId() + ")");
        }

        [Fact]
        public void Start_exits_when_polling_is_off()
        {
            // With polling off, the program is expected to exit on its own with code 0.
            StandIns.SetS4B("PollingEnabled", "0");
            StandIns.SetS4B("ConsoleVisible", "0");
            StartProgram();

            Assert.True(_program.WaitForExit(10000));
            Assert.Equal(0, _program.ExitCode);
        }

        [Fact]
        public void Start_waits_for_the_client_and_attaches_when_it_runs()
        {
            // The client is stopped first, so the program starts in its waiting loop.
            StandIns.StopLync();
            StartProgram();
            WaitForLine("Waiting for lync client to start....");

            StandIns.StartLync();
            WaitForLine("Listeners attached.");
        }

        [Fact]
        public void Start_keeps_waiting_after_an_error_while_attaching()
        {
            // The state file does not exist yet, so attaching fails with file-not-found. The
            // program is expected to print that error and keep retrying.
            string state = Path.Combine(StandIns.Data, "lync-state-later.txt");
            StartProgram(state);
            WaitForLine("Could not find file \"" + state + "\"");

            // Copying this process's own state file into place lets the next attempt succeed.
            File.Copy(Environment.GetEnvironmentVariable("LYNC_STANDIN_STATE"), state);

            WaitForLine("Listeners attached.");
        }

        [Fact]
        public void Calls_and_meetings_show_as_busy_and_a_typed_line_restores_the_stored_presence()
        {
            StartProgram();
            WaitForLine("Listeners attached.");
            // Setting DoNotDisturb while free makes the program store it as the presence to
            // restore later.
            StandIns.SetPresence("DoNotDisturb", "DoNotDisturb");
            WaitForLine("CIC: Not in a meeting. Storing previous client state as: DoNotDisturb");

            // A meeting maps to Busy/in-a-meeting and ending it gives Free. DoNotDisturb is then
            // set and stored again before the call.
            StandIns.Softphone("meeting");
            WaitForPresence(ContactAvailability.Busy, "in-a-meeting");
            StandIns.Softphone("end");
            WaitForPresence(ContactAvailability.Free, "Free");
            StandIns.SetPresence("DoNotDisturb", "DoNotDisturb");
            WaitForLine("CIC: Not in a meeting. Storing previous client state as: DoNotDisturb");
            VODInterface.VODActionsManager.Call("12125550188");
            WaitForPresence(ContactAvailability.Busy, "on-the-phone");

            // A typed line ends the program, which is expected to republish the stored
            // DoNotDisturb as it exits.
            _program.StandardInput.WriteLine("bye");
            Assert.True(_program.WaitForExit(10000));
            WaitForPresence(ContactAvailability.DoNotDisturb, "DoNotDisturb");
        }

        [Fact]
        public void Turning_polling_off_ends_the_program_at_the_next_tick()
        {
            StartProgram();
            WaitForLine("Listeners attached.");

            // Polling is reread on each tick, so the process should exit within a few ticks of the
            // value turning off.
            StandIns.SetS4B("PollingEnabled", "0");

            Assert.True(_program.WaitForExit(10000));
        }

        [Fact]
        public void After_a_sign_out_it_reattaches_and_publishes_the_stored_presence()
        {
            StartProgram();
            WaitForLine("Listeners attached.");
            StandIns.Lync("signout");
            WaitForLine("Waiting for the lync client to sign in...");
            StandIns.SetPresence("Away", "Away");

            // After the sign-in the expected presence is Free, the one held before the sign-out,
            // so the Away set in between is overwritten.
            StandIns.Lync("signin");

            WaitForLine("Listeners attached.");
            WaitForPresence(ContactAvailability.Free, "Free");
        }

        [Fact]
        public void The_softphone_calls_map_to_presences()
        {
            // Results are collected first and asserted last, so the settings reload below always
            // runs even if an assertion would fail.
            StandIns.Softphone("meeting");
            var meeting = LyncStatusManagerProgram.GetCurrentActivityIdFromVOD();
            StandIns.Softphone("end");
            VODInterface.VODActionsManager.Call("12125550188");
            var call = LyncStatusManagerProgram.GetCurrentActivityIdFromVOD();
            StandIns.Softphone("end");
            var none = LyncStatusManagerProgram.GetCurrentActivityIdFromVOD();
            // An unreachable API address is expected to map to Free, like the case with no call.
            Common.Properties.Settings.Default["VODApiURL"] = "http://localhost:9/vod/";
            var down = LyncStatusManagerProgram.GetCurrentActivityIdFromVOD();
            Common.Properties.Settings.Default.Reload();

            // Comparing arrays checks availability and activity id together and shows both in a
            // failure message.
            Assert.Equal(new object[] { ContactAvailability.Busy, "in-a-meeting" }, new object[] { meeting.Availability, meeting.ActivityId });
            Assert.Equal(new object[] { ContactAvailability.Busy, "on-the-phone" }, new object[] { call.Availability, call.ActivityId });
            Assert.Equal(new object[] { ContactAvailability.Free, "Free" }, new object[] { none.Availability, none.ActivityId });
            Assert.Equal(new object[] { ContactAvailability.Free, "Free" }, new object[] { down.Availability, down.ActivityId });
        }

        [Theory]
        [InlineData(ContactAvailability.FreeIdle)]
        [InlineData(ContactAvailability.BusyIdle)]
        [InlineData((ContactAvailability)15500)]
        public void SetLyncActivity_publishes_idle_presences_as_free(ContactAvailability idle)
        {
            StandIns.SetPresence("Busy", "Busy");

            // Each case, including the integer cast to the enum, is expected to publish Free/Free,
            // not the "idle" activity id passed in.
            Assert.True(LyncStatusManagerProgram.SetLyncActivity(LyncClient.GetClient(), new LyncStatusManager.LyncClientState { Availability = idle, ActivityId = "idle" }));

            WaitForPresence(ContactAvailability.Free, "Free");
        }

        [Fact]
        public void SetLyncActivity_does_nothing_while_signed_out()
        {
            var client = LyncClient.GetClient();
            StandIns.Lync("signout");
            // Waits until the client object itself reports SignedOut, so the call below sees the
            // signed-out state.
            Assert.True(StandIns.WaitFor(() => client.State == ClientState.SignedOut, 5000));
            try
            {
                // Returns false and leaves the activity id at the Free set by the constructor.
                Assert.False(LyncStatusManagerProgram.SetLyncActivity(client, new LyncStatusManager.LyncClientState { Availability = ContactAvailability.Busy, ActivityId = "Busy" }));
                Assert.Equal("Free", StandIns.ActivityId());
            }
            finally
            {
                // Signing in again in finally keeps the shared client usable for later tests.
                StandIns.Lync("signin");
                Assert.True(StandIns.WaitFor(() => client.State == ClientState.SignedIn, 5000));
            }
        }

        [Fact]
        public void ShouldUpdatePresence_only_when_free()
        {
            var client = LyncClient.GetClient();
            // Presence starts as Free from the constructor, so this is true; after Busy it is
            // false.
            Assert.True(LyncStatusManagerProgram.ShouldUpdatePresence(client));
            StandIns.SetPresence("Busy", "Busy");
            Assert.False(LyncStatusManagerProgram.ShouldUpdatePresence(client));
        }
    }
}
