using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Common;
using LyncStatusManagerController;
using TextResources;
using UIElements;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings window, driven through its own buttons and events under Xvfb.
    /// </summary>
    [Collection("StandIns")]
    public class MainFormTests : IDisposable
    {
        private readonly MainForm _form;

        public MainFormTests()
        {
            StandIns.Touch();
            StandIns.Softphone("signin");
            StandIns.SetS4B("PollingEnabled", "1");
            Common.Properties.Settings.Default["FeedbackURI"] = StandIns.Url + "feedback";
            _form = new MainForm();
            _form.Show();
        }

        public void Dispose()
        {
            _form.Dispose();
            Common.Properties.Settings.Default.Reload();
            StandIns.Softphone("signin");
        }

        private T Find<T>(string name) where T : Control
        {
            return Find<T>(_form, name);
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too; Single throws if the name is missing or repeated.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void Raise(Control control, string onEvent)
        {
            // Calls a protected On* method by reflection to raise the event that focus changes
            // would raise, without needing real focus. Protected methods inherited from base
            // classes are found as well.
            control.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Runs the action and closes each window that opens meanwhile; returns each one's type
        /// name, caption and label texts, read before it closed.
        /// </summary>
        private static List<string[]> DialogsDuring(Action action)
        {
            // Windows already open are excluded, and the closer adds each window it handles so
            // none is handled twice.
            var before = Application.OpenForms.Cast<Form>().ToList();
            var opened = new List<string[]>();
            bool done = false;
            var closer = new Thread(() =>
            {
                // Volatile access lets the closer see the flag the test thread sets.
                while (!Volatile.Read(ref done))
                {
                    try
                    {
                        // The open-forms list changes while dialogs open and close, so a copy is
                        // enumerated. An InvalidOperationException, from such a change or from
                        // invoking on a closing window, is swallowed and retried on the next pass.
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                            if (!before.Contains(form) && form.IsHandleCreated && form.Visible)
                            {
                                before.Add(form);
                                // Invoke runs on the dialog's own UI thread, where reading its
                                // controls and closing it are allowed. Closing it lets the blocked
                                // modal call in the action return.
                                form.Invoke(new Action(() =>
                                {
                                    // Entry layout: [0] the window's type name, [1] its caption,
                                    // then the text of each direct Label child.
                                    opened.Add(new[] { form.GetType().Name, form.Text }.Concat(form.Controls.OfType<Label>().Select(l => l.Text)).ToArray());
                                    form.Close();
                                }));
                            }
                    }
                    catch (InvalidOperationException) { }
                    Thread.Sleep(100);
                }
            });
            closer.Start();
            // The action runs on the test thread; a modal dialog blocks it until the closer closes
            // that window.
            action();
            Volatile.Write(ref done, true);
            // Joining after the flag is set ensures every recorded window is in the list before it
            // is returned.
            closer.Join();
            return opened;
        }

        [Fact]
        public void Opens_with_its_captions_the_version_and_the_polling_box()
        {
            Assert.Equal(LyncStatusManagerTexts.Title, _form.Text);
            Assert.Equal(LyncStatusManagerTexts.PresenceSyncing, Find<Label>("labelPollingToggle").Text);
            Assert.Equal(GlobalTexts.CheckForUpdates, Find<Button>("buttonCheckForUpdates").Text);
            Assert.Equal("Version 1.0.0", Find<Label>("labelVersion").Text);
            Assert.True(Find<CheckBox>("checkBoxTogglePolling").Checked);

            // A new form reads the registry when it is built, so it picks up the changed value.
            StandIns.SetS4B("PollingEnabled", "0");
            using (var form = new MainForm())
                Assert.False(Find<CheckBox>(form, "checkBoxTogglePolling").Checked);
        }

        [Fact]
        public void OK_saves_a_changed_box_and_starts_LyncStatusManager_from_InstallPath()
        {
            StandIns.SetS4B("PollingEnabled", "0");
            StandIns.SetS4B("InstallPath", Path.Combine(StandIns.Root, "LyncStatusManager", StandIns.Build));
            // Scans /proc command lines because the program started by OK is not a Process object
            // this test holds. IOException covers entries that vanish during the scan.
            Func<string[]> started = () => Directory.GetDirectories("/proc").Where(d =>
            {
                try { return File.ReadAllText(Path.Combine(d, "cmdline")).Contains("LyncStatusManager.exe"); }
                catch (IOException) { return false; }
            }).ToArray();
            using (var form = new MainForm())
            {
                form.Show();
                // The box changes from the stored "0" to checked, so OK has a change to save.
                Find<CheckBox>(form, "checkBoxTogglePolling").Checked = true;

                Find<Button>(form, "buttonSave").PerformClick();
            }

            Assert.Equal("1", StandIns.GetS4B("PollingEnabled"));
            // The start is asynchronous, so the scan is polled for up to 10 s, and every match is
            // then killed.
            Assert.True(StandIns.WaitFor(() => started().Length > 0, 10000), "LyncStatusManager did not start");
            foreach (string process in started())
                System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileName(process))).Kill();
        }

        [Fact]
        public void OK_without_InstallPath_says_so_and_an_unchanged_box_is_not_saved()
        {
            StandIns.SetS4B("InstallPath", null);
            StandIns.SetS4B("PollingEnabled", null);
            using (var form = new MainForm())
            {
                form.Show();
                var dialogs = DialogsDuring(() => Find<Button>(form, "buttonSave").PerformClick());

                // Exactly one dialog opens, and its caption ([1]) is the PathNotFound text.
                Assert.Equal(LyncStatusManagerTexts.PathNotFound, Assert.Single(dialogs)[1]);
            }
            // The box was left unchanged, so OK wrote nothing and the value is still absent.
            Assert.Null(StandIns.GetS4B("PollingEnabled"));
        }

        [Fact]
        public void Cancel_closes_without_saving()
        {
            Find<CheckBox>("checkBoxTogglePolling").Checked = false;

            Find<Button>("buttonCncl").PerformClick();

            // Hiding goes through the message loop, which WaitFor pumps; the unchecked box must
            // not have been saved.
            Assert.True(StandIns.WaitFor(() => !_form.Visible, 5000));
            Assert.Equal("1", StandIns.GetS4B("PollingEnabled"));
        }

        private TextBox OpenFeedback()
        {
            Find<Button>("buttonSendFeedback").PerformClick();
            // If no log file exists, one is written so the upload has a log to zip.
            string log = Path.Combine(Logger.AppDataPath, "8x8LyncPresence.log");
            if (!File.Exists(log))
                File.WriteAllText(log, "presence log\r\n");
            return Find<TextBox>("textBoxFeedbackDescription");
        }

        private void WaitForResult(string text)
        {
            var result = Find<Label>("labelFeedbackSubmissionResult");
            Assert.True(StandIns.WaitFor(() => result.Text == text, 15000), "the result was " + result.Text);
        }

        [Fact]
        public void Feedback_enables_Submit_for_typed_text_and_uploads_the_fields_and_the_log()
        {
            var description = OpenFeedback();
            var submit = Find<Button>("buttonSubmitFeedback");
            // Leaving an empty box restores the placeholder text, the placeholder does not enable
            // Submit, and entering the box clears it again.
            Raise(description, "OnLeave");
            Assert.Equal(LyncStatusManagerTexts.FeedbackDescriptionText, description.Text);
            Assert.False(submit.Enabled);
            Raise(description, "OnEnter");
            Assert.Equal(string.Empty, description.Text);
            Raise(description, "OnLeave");
            Assert.Equal(LyncStatusManagerTexts.FeedbackDescriptionText, description.Text);
            Assert.False(submit.Enabled);
            Raise(description, "OnEnter");
            // Real text enables Submit.
            description.Text = "The presence stays busy";
            Assert.True(submit.Enabled);
            // Index 1 is expected to be sent as id=bug.
            Find<ComboBox>("comboBoxFeedbackType").SelectedIndex = 1;
            // Remembered so the new upload folder can be told apart from older ones.
            string previous = StandIns.LatestFeedback();

            submit.PerformClick();

            WaitForResult(LyncStatusManagerTexts.ThanksForFeedback);
            string upload = StandIns.LatestFeedback();
            Assert.NotEqual(previous, upload);
            string fields = File.ReadAllText(Path.Combine(upload, "fields.txt"));
            Assert.Contains("id=bug", fields);
            Assert.Contains("description=The presence stays busy", fields);
            // userId is expected as "examplepbx.204", built from the signed-in softphone user.
            Assert.Contains("userId=examplepbx.204", fields);
            Assert.Single(Directory.GetFiles(upload, "S4B_INTEGRATION_debug_*.zip"));
            var options = Find<Panel>("panelOptions");
            // After a success the options panel is expected back at the front (child index 0)
            // within 8 s.
            Assert.True(StandIns.WaitFor(() => _form.Controls.GetChildIndex(options) == 0, 8000));
        }

        [Fact]
        public void Feedback_is_sent_without_the_softphone_and_fails_without_the_upload_server()
        {
            var description = OpenFeedback();
            Raise(description, "OnEnter");
            description.Text = "No user";
            // With the softphone signed out, the submit still has to succeed, and exactly one
            // dialog opens on the way.
            StandIns.Softphone("signout");
            string previous = StandIns.LatestFeedback();

            var dialogs = DialogsDuring(() =>
            {
                Find<Button>("buttonSubmitFeedback").PerformClick();
                WaitForResult(LyncStatusManagerTexts.ThanksForFeedback);
            });

            Assert.Single(dialogs);
            Assert.NotEqual(previous, StandIns.LatestFeedback());

            // An unreachable feedback URI makes the next submit report failure; the result label
            // is cleared so only the new outcome is matched.
            Common.Properties.Settings.Default["FeedbackURI"] = "http://localhost:9/feedback";
            StandIns.Softphone("signin");
            Find<Label>("labelFeedbackSubmissionResult").Text = string.Empty;
            Find<Button>("buttonSubmitFeedback").PerformClick();
            WaitForResult(LyncStatusManagerTexts.FailedSendingFeedback);
        }

        [Fact]
        public void Check_for_updates_prompts_only_for_a_newer_version()
        {
            typeof(MainForm).GetField("url_config", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_form, StandIns.Url + "updateInfo.xml");
            Func<string, List<string[]>> check = version =>
            {
                // Each check rewrites the served XML with the given latestVersion and returns the
                // dialogs that one click opens.
                File.WriteAllText(Path.Combine(StandIns.Data, "updateInfo.xml"),
                    "<outlook><updateInfo><latestVersion>" + version + "</latestVersion><downloadURL>http://localhost/get</downloadURL></updateInfo></outlook>");
                return DialogsDuring(() => Find<Button>("buttonCheckForUpdates").PerformClick());
            };

            // 1.2.0 is newer than the running 1.0.0, so a prompt opens with the caption and the
            // formatted "update available" text.
            Assert.Equal(new[] { "PromptForUpdateDialog", GlobalTexts.CheckForUpdates, string.Format(UIElementsTexts.UpdateAvailable, "1.2.0") }, Assert.Single(check("1.2.0")));
            Assert.Equal("ConfirmLatestVersion", Assert.Single(check("1.0.0"))[0]);
            // An unreachable URL yields a MessageBoxForm with the update caption and no labels.
            typeof(MainForm).GetField("url_config", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_form, "http://localhost:9/updateInfo.xml");
            Assert.Equal(new[] { "MessageBoxForm", GlobalTexts.CheckForUpdates }, Assert.Single(DialogsDuring(() => Find<Button>("buttonCheckForUpdates").PerformClick())));
        }

        [Fact]
        public void Closes_when_no_Lync_client_runs()
        {
            // Stopping the client should hide the form within 6 s; the finally block restarts it
            // for later tests.
            StandIns.StopLync();
            try
            {
                Assert.True(StandIns.WaitFor(() => !_form.Visible, 6000));
            }
            finally
            {
                StandIns.StartLync();
            }
        }
    }
}
