/*
 * Exercises the shared helpers inside the test process: phone-number parsing and formatting, text
 * helpers, registry-backed settings, version detection from an uninstall entry, the logger's level
 * filter, analytics client-id persistence and the multipart feedback body. The registry and logger
 * tests change state that every later test sees. They undo it at the end or in finally blocks:
 * keys are deleted and the static log level is set back. Nothing here starts a process, but the
 * class joins the shared collection so that it runs in sequence with the classes that use the same
 * registry key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Common;
using Common.Enums;
using Common.GA;
using Common.Models;
using Common.RegistryOperations;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    [Collection("StandIns")]
    public class CommonTests
    {
        [Fact]
        public void ParseText_links_a_valid_number_and_leaves_dates_and_addresses_alone()
        {
            List<ValidatedMatch> matches;
            string text = "Call +1 212-555-0188 before 12/24/2026, not 192.168.100.200.";

            // ParseText returns the rewritten HTML and hands back the list of recognised numbers
            // through the out parameter.
            string output = Tools.ParseText(text, out matches);

            // Only the phone text is wrapped. The href holds a plus and the digits alone, the link
            // text keeps the original spelling, and the space that followed the number moves
            // inside the anchor. The date and the dotted address stay plain text.
            Assert.Equal("Call <a id='votel8x8' href='votel://+12125550188' target='_blank'>+1 212-555-0188 </a>before 12/24/2026, not 192.168.100.200.", output);
            var match = Assert.Single(matches);
            // 5 is the offset of the "+" after "Call " (four letters plus a space).
            Assert.Equal(5, match.Index);
        }

        [Theory]
        [InlineData("(212) 555-0188", "+1 212-555-0188")]
        [InlineData("00442079460018", "+44 20 7946 0018")]
        public void FormatPhone_adds_the_US_code_to_ten_digits_and_turns_00_into_plus(string raw, string formatted)
        {
            // Ten digits get "+1 " in front and are grouped 3-3-4. A leading "00" becomes "+", and
            // "44..." is grouped 2-4-4 after the country code.
            Assert.Equal(formatted, raw.FormatPhone());
        }

        [Fact]
        public void FormatPhone_returns_a_number_too_short_to_split_as_it_is()
        {
            // Inputs too short to group come back unchanged instead of throwing.
            Assert.Equal(string.Empty, string.Empty.FormatPhone());
            Assert.Equal("12", "12".FormatPhone());
        }

        [Fact]
        public void Number_text_helpers()
        {
            // Every non-digit is dropped, including the plus, the brackets, the spaces and the
            // dash.
            Assert.Equal("12125550188", "+1 (212) 555-0188".RemoveNonNumericCharacters());
            Assert.True("2125550188".IntegerNumber());
            // "n/a" reduces to an empty string, which IntegerNumber rejects.
            Assert.False("n/a".RemoveNonNumericCharacters().IntegerNumber());
            // ToWords splits at each capital, lowers each later word and keeps the first word
            // capitalised, so "Lync" becomes "lync".
            Assert.Equal("Call started from lync", "CallStartedFromLync".ToWords());
        }

        [Fact]
        public void RegistryUtils_fall_back_to_defaults_for_a_missing_key_or_value()
        {
            // With the key absent (false means no error if it is already gone), each getter falls
            // back: polling off, interval 6, console hidden, empty path.
            Registry.CurrentUser.DeleteSubKeyTree(StandIns.S4BKey, false);
            Assert.False(RegistryUtils.IsPollingEnabled());
            Assert.Equal(6, RegistryUtils.GetPollingIntervalInSeconds());
            Assert.False(RegistryUtils.IsConsoleVisible());
            Assert.Equal(string.Empty, RegistryUtils.GetInstallPath());

            // Once the key exists, a missing PollingEnabled value reads as enabled, while the
            // interval stays at 6.
            StandIns.SetS4B("InstallPath", "/opt/app");
            Assert.True(RegistryUtils.IsPollingEnabled());
            Assert.Equal(6, RegistryUtils.GetPollingIntervalInSeconds());

            StandIns.SetS4B("PollingEnabled", "0");
            // The test expects the default 6 even for a stored "6500", so the getter does not
            // simply return the stored number.
            StandIns.SetS4B("PollingInterval", "6500");
            StandIns.SetS4B("ConsoleVisible", "1");
            Assert.False(RegistryUtils.IsPollingEnabled());
            Assert.Equal(6, RegistryUtils.GetPollingIntervalInSeconds());
            Assert.True(RegistryUtils.IsConsoleVisible());
            Assert.Equal("/opt/app", RegistryUtils.GetInstallPath());

            // PollingEnabled is also read from a DWORD value, not only from the string "1".
            using (var key = Registry.CurrentUser.CreateSubKey(StandIns.S4BKey))
                key.SetValue("PollingEnabled", 1, RegistryValueKind.DWord);
            Assert.True(RegistryUtils.IsPollingEnabled());
            // Removed again so later tests start with the key absent.
            Registry.CurrentUser.DeleteSubKeyTree(StandIns.S4BKey, false);
        }

        [Fact]
        public void IsVODInstalled_reads_a_version_with_a_build_suffix()
        {
            // A test-only entry under the current-user hive, so no machine-wide rights are needed.
            const string uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\VirtualOfficeTest";
            using (var key = Registry.CurrentUser.CreateSubKey(uninstall))
            {
                key.SetValue("DisplayName", "zaltatro - Virtual Office");
                // The version carries a "-build" suffix, and only the dotted part before the dash
                // is expected in the parsed Version.
                key.SetValue("DisplayVersion", "5.2.1-11146");
            }
            try
            {
                Version version;
                Assert.True(Tools.IsVODInstalled(out version));
                Assert.Equal(new Version(5, 2, 1), version);
            }
            finally
            {
                // Deleted in finally so a failed assertion does not leave the entry for later
                // runs.
                Registry.CurrentUser.DeleteSubKeyTree(uninstall);
            }
        }

        [Fact]
        public void Logger_writes_only_up_to_its_level()
        {
            // A fresh marker tells this run's lines apart from whatever the shared log file
            // already holds.
            string marker = Guid.NewGuid().ToString("N");
            // LEVEL_MED lets warnings and errors through but drops info lines, as the assertions
            // below check.
            Logger.LoggerLevel = Logger.LEVEL_MED;
            try
            {
                Logger.LogInfo("info " + marker);
                Logger.LogWarning("warning " + marker);
                Logger.LogError(new Exception("error " + marker));
                // Lines may reach the file after the calls return, so the file is polled for up to
                // 5 s for both admitted lines.
                Assert.True(StandIns.WaitFor(() => ReadLog().Contains("error " + marker) && ReadLog().Contains("warning " + marker), 5000));
                // The extra pause gives a late info line time to appear before its absence is
                // asserted.
                Thread.Sleep(200);
                Assert.DoesNotContain("info " + marker, ReadLog());
                Assert.Contains("WARNING - warning " + marker, ReadLog());
            }
            finally
            {
                // Set back even on failure, because the level is static and every later test
                // shares it.
                Logger.LoggerLevel = Logger.LEVEL_HIGH;
            }
        }

        private static string ReadLog()
        {
            // FileShare.ReadWrite lets the read succeed while the logger still holds the file open
            // for writing.
            using (var stream = new FileStream(Logger.LogFilePathAndName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void Analytics_keep_the_client_id_and_fail_quietly_when_unreachable()
        {
            string id = Tools.GetGAClientID();
            // Reload drops the in-memory settings and rereads the stored ones, so getting the same
            // id back shows that it was persisted and not only cached.
            Common.Properties.Settings.Default.Reload();

            Assert.Equal(id, Tools.GetGAClientID());
            // There is no assertion: the test passes as long as TrackEvent returns without
            // throwing.
            GoogleAnalytics.TrackEvent(EventCategory.ClickToCall, EventAction.CallStartedFromLync, null);
        }

        [Fact]
        public void FeedbackMetadata_body_leaves_out_empty_fields_and_closes_with_the_boundary()
        {
            // Email is empty and no meeting id is set, so neither field should appear in the body.
            var user = new VODUserInfo { FirstName = "Jane", LastName = "Doe", PbxName = "pbx1", PbxExtension = "204", Email = "" };
            var metadata = new FeedbackMetadata(user, "S4B_INTEGRATION") { id = FeedbackType.bug, description = "It broke" };

            string body = metadata.GetMetadataPairs();

            // Each part opens with the "------log_boundary" line and uses CRLF endings. userId
            // joins PbxName and PbxExtension with a dot, giving "pbx1.204".
            Assert.Contains("------log_boundary\r\nContent-Disposition: form-data; name=\"userId\"\r\n\r\npbx1.204\r\n", body);
            Assert.Contains("name=\"id\"\r\n\r\nbug\r\n", body);
            // fullName joins the first and last names with one space.
            Assert.Contains("name=\"fullName\"\r\n\r\nJane Doe\r\n", body);
            Assert.DoesNotContain("emailId", body);
            Assert.DoesNotContain("meetingId", body);
            // The body ends with the plain boundary line followed by CRLF, with no closing "--"
            // after it.
            Assert.EndsWith("\r\n------log_boundary\r\n", body);
        }
    }
}
