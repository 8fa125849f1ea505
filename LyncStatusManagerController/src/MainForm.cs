/*
 * Gives the user a small settings window to switch a polling setting on or off in the current
 * user's registry, send feedback, and check for a newer version. The constructor builds the
 * controls and starts a two-second timer that closes the window once the watched process no longer
 * runs in this user's session. OK writes the setting only when the check box differs from the
 * loaded value, then launches a sync executable from the install path and exits; Cancel just
 * exits. Feedback goes out on a worker thread that marshals its results back to the UI thread
 * while four stacked panels are shuffled by z-order. The update check downloads an XML manifest
 * synchronously and compares its version with this assembly's major.minor.build.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Common;
using Common.Enums;
using Common.Models;
using Common.RegistryOperations;
using LyncStatusManagerController.Properties;
using Microsoft.Win32;
using TextResources;
using UIElements;
using VODInterface;
using Timer = System.Timers.Timer;

namespace LyncStatusManagerController
{
    /// <summary>
    /// Its state is touched from three threads: the UI thread, the timer's thread-pool thread and
    /// the feedback worker thread.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Backing field for IsEdited; true once the description box holds user text rather than
        /// the placeholder.
        /// </summary>
        private bool _isEdited;

        private const string XPATH_BASE = "/outlook/";

        private const string XPATH_UPDATEINFO = "/outlook/updateInfo/";

        private IContainer components;

        private CheckBox checkBoxTogglePolling;

        private Button buttonSave;

        private Button buttonCncl;

        private Label labelPollingToggle;

        private GroupBox groupBoxOptions;

        private Button buttonSendFeedback;

        private Button buttonCheckForUpdates;

        private Panel panelOptions;

        private Panel panelFeedback;

        private TextBox textBoxFeedbackDescription;

        private Button buttonSubmitFeedback;

        private Button buttonCancelFeedback;

        private Label labelFeedbackType;

        private ComboBox comboBoxFeedbackType;

        private Panel panelWaitForFeedback;

        private PictureBox pictureBoxSpinner;

        private Label labelSendingFeedback;

        private Panel panelFeedbackSubmitted;

        private Label labelFeedbackSubmissionResult;

        private Label labelHidden;

        private Label labelVersion;

        /// <summary>
        /// Holds "1" or "0" as read in LoadData, for CheckDirty to compare against; saving does not
        /// update it.
        /// </summary>
        private string _pollingEnabled = "0";

        /// <summary>
        /// Serialises downloadString so that only one WebClient download runs at a time.
        /// </summary>
        private readonly object webClientLock = new object();

        /// <summary>
        /// Address of the XML update manifest, read from application settings when the form is
        /// constructed.
        /// </summary>
        private string url_config = Settings.Default.UpdateInfoURL;

        /// <summary>
        /// The interval is in milliseconds. System.Timers.Timer repeats by default and raises
        /// Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        private System.Timers.Timer _checkLyncRunning = new System.Timers.Timer(2000.0);

        /// <summary>
        /// Setting this also enables Submit, so the button is active only once real text replaces
        /// the placeholder.
        /// </summary>
        private bool IsEdited
        {
            get
            {
                return this._isEdited;
            }
            set
            {
                this._isEdited = value;
                this.buttonSubmitFeedback.Enabled = this._isEdited;
            }
        }

        /// <summary>
        /// The captions act as dictionary keys, so two resource texts with the same value would
        /// throw when the form is created.
        /// </summary>
        private Dictionary<string, FeedbackType> feedbackTypesMapping = new Dictionary<string, FeedbackType> {
            {
                TextResources.UIElementsTexts.CaptionGeneralFeedback,
                FeedbackType.feedback
            },
            {
                TextResources.UIElementsTexts.CaptionApplicationIssue,
                FeedbackType.bug
            }
        };

        public MainForm()
        {
            // Must run first, because every call below dereferences the controls it creates.
            this.InitializeComponent();
            this.SetCaptions();
            this._checkLyncRunning.Elapsed += new System.Timers.ElapsedEventHandler(this._checkLyncRunning_Elapsed);
            this._checkLyncRunning.Start();
            this.ToggleMainPanels(true);
            // Runs after SetCaptions, so the raw AppVersion caption set there is replaced by the
            // formatted version string.
            this.LoadData();
        }

        private void SetCaptions()
        {
            this.buttonSave.Text = GlobalTexts.OK;
            this.buttonCncl.Text = GlobalTexts.Cancel;
            this.labelPollingToggle.Text = LyncStatusManagerTexts.PresenceSyncing;
            this.buttonSendFeedback.Text = GlobalTexts.SendFeedback;
            this.buttonCheckForUpdates.Text = GlobalTexts.CheckForUpdates;
            // AppVersion is a format string with a placeholder; LoadData fills it in.
            this.labelVersion.Text = LyncStatusManagerTexts.AppVersion;
            this.labelFeedbackType.Text = LyncStatusManagerTexts.FeedbackType;
            this.buttonCancelFeedback.Text = GlobalTexts.Cancel;
            this.buttonSubmitFeedback.Text = GlobalTexts.Submit;
            this.labelSendingFeedback.Text = LyncStatusManagerTexts.SendingYourFeedback;
            this.Text = LyncStatusManagerTexts.Title;
        }

        /// <summary>
        /// Runs on a timer thread every 2 seconds, so closing the form has to be marshalled onto
        /// the UI thread through Invoke.
        /// </summary>
        private void _checkLyncRunning_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!this.IsAppRunning("lync"))
            {
                if (base.InvokeRequired)
                {
                    // Invoke blocks this timer thread until Close has run on the UI thread.
                    base.Invoke(new MethodInvoker(delegate {
                        this.Close();
                    }));
                }
                else
                {
                    base.Close();
                }
            }
        }

        private bool IsAppRunning(string appName)
        {
            // An empty array, meaning no process with that name, falls through to false.
            Process[] processesByName = Process.GetProcessesByName(appName);
            for (int i = 0; i < processesByName.Length; i++)
            {
                Process p = processesByName[i];
                // Each user signed in to Windows has a session of their own, so a chat client in
                // this program's session is the user's.
                if (p.SessionId == Process.GetCurrentProcess().SessionId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All four panels share one location, so visibility is decided purely by z-order: the two
        /// result panels are pushed back first, then the chosen main panel is raised.
        /// </summary>
        private void ToggleMainPanels(bool showSettingsPanel)
        {
            this.panelFeedbackSubmitted.SendToBack();
            this.panelWaitForFeedback.SendToBack();
            if (showSettingsPanel)
            {
                this.panelFeedback.SendToBack();
                this.panelOptions.BringToFront();
            }
            else
            {
                this.panelOptions.SendToBack();
                this.panelFeedback.BringToFront();
            }
        }

        private void LoadData()
        {
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.labelVersion.Text = string.Format(LyncStatusManagerTexts.AppVersion, version.Substring(0, version.LastIndexOf('.')));
            // Kept in the same "1"/"0" string form that SetPollingEnabled writes to the registry.
            this._pollingEnabled = (RegistryUtils.IsPollingEnabled() ? "1" : "0");
            this.checkBoxTogglePolling.Checked = this._pollingEnabled == "1";
            this.BindFeedbackTypes();
            // Puts the italic placeholder into the description box and leaves Submit disabled.
            this.ResetDescription();
        }

        private void BindFeedbackTypes()
        {
            // A BindingSource over a Dictionary enumerates KeyValuePair items, so Key is shown and
            // Value carries the FeedbackType; buttonSubmitFeedback_Click casts SelectedItem back
            // to that pair type.
            this.comboBoxFeedbackType.DataSource = new BindingSource(this.feedbackTypesMapping, null);
            this.comboBoxFeedbackType.DisplayMember = "Key";
            this.comboBoxFeedbackType.ValueMember = "Value";
        }

        private void SaveData()
        {
            this.SetPollingEnabled();
        }

        private void SetPollingEnabled()
        {
            // Creates the key if it is absent, so saving works on a first run with no prior
            // setting.
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\zaltatro Virtual Office\\S4B", RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (this.checkBoxTogglePolling.Checked)
            {
                // Stored as a string value rather than a DWORD, matching the form that LoadData
                // compares against.
                registryKey.SetValue("PollingEnabled", "1");
            }
            else
            {
                registryKey.SetValue("PollingEnabled", "0");
            }
            registryKey.Close();
            registryKey.Dispose();
        }

        private void StartPolling()
        {
            string installPath = RegistryUtils.GetInstallPath();
            // With no install path, the user only gets a warning and nothing is started;
            // buttonSave_Click still exits the application afterwards.
            if (string.IsNullOrEmpty(installPath))
            {
                MessageBox.Show(LyncStatusManagerTexts.UnableToStartApplication, LyncStatusManagerTexts.PathNotFound, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // The working directory is set to the install folder so the started program
                // resolves relative paths from there.
                Process process = new Process {
                    StartInfo = {
                        FileName = System.IO.Path.Combine(installPath, "LyncStatusManager.exe"),
                        WorkingDirectory = installPath
                    }
                };
                process.Start();
                // Close releases only this handle; the started process keeps running.
                process.Close();
            }
        }

        /// <summary>
        /// The form is dirty only when the check box differs from the value read at load time; "1"
        /// and "0" are the only values ever stored.
        /// </summary>
        private bool CheckDirty()
        {
            // Example: loaded "1" and the box now unchecked gives false && … || true && true, so
            // the form is dirty; loaded "1" and still checked gives false.
            return (this._pollingEnabled == "0" && this.checkBoxTogglePolling.Checked) || (this._pollingEnabled == "1" && !this.checkBoxTogglePolling.Checked);
        }

        private void buttonCncl_Click(object sender, EventArgs e)
        {
            // Leaves without writing the setting or starting the sync program.
            Application.Exit();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (this.CheckDirty())
            {
                this.SaveData();
            }
            // The sync tool is started on OK even when nothing changed, so the saved setting is
            // read on every confirm.
            this.StartPolling();
            Application.Exit();
        }

        private void buttonSendFeedback_Click(object sender, EventArgs e)
        {
            // Shows the feedback panel over the options panel; the description text from any
            // earlier visit is kept.
            this.ToggleMainPanels(false);
        }

        private void buttonCheckForUpdates_Click(object sender, EventArgs e)
        {
            // Null, false and true each lead to a different branch below. For true nothing more
            // happens here, since CheckForUpdates has already shown the update dialog.
            bool? updateFound = this.CheckForUpdates();
            if (updateFound == null)
            {
                MessageBox.Show(LyncStatusManagerTexts.UpdateCheckFailed, GlobalTexts.CheckForUpdates, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (updateFound == false)
            {
                ConfirmLatestVersion confirmLatestVersion = new ConfirmLatestVersion();
                confirmLatestVersion.StartPosition = FormStartPosition.CenterParent;
                confirmLatestVersion.ShowDialog();
            }
        }

        private void buttonSubmitFeedback_Click(object sender, EventArgs e)
        {
            // Raises the spinner panel on top of the feedback panel; the feedback panel stays
            // behind it until DisplayFeedbackSubmitted restores the options panel.
            this.panelWaitForFeedback.BringToFront();
            // The selection and text are read here on the UI thread, because the worker thread
            // below must not touch controls.
            FeedbackType feedbackType = ((KeyValuePair<string, FeedbackType>)this.comboBoxFeedbackType.SelectedItem).Value;
            string desc = this.textBoxFeedbackDescription.Text;
            // A new Thread is a foreground thread by default, so the process keeps running until
            // the send and the 4 second display finish.
            Thread thread = new Thread(new ThreadStart(delegate {
                // The callback shows a message box from the worker thread if user info cannot be
                // found; the feedback is still sent afterwards with whatever was returned.
                VODUserInfo loggedUserInfo = VODActionsManager.GetLoggedUserInfo<VODUserInfo>(false, delegate(string msg) {
                    MessageBox.Show(LyncStatusManagerTexts.VodUserInfoNotFound);
                });
                bool success = new FeedbackMetadata(loggedUserInfo, "S4B_INTEGRATION", "8x8LyncPresence.log").SendFeedback(feedbackType, desc, string.Empty);
                // Reports the outcome through the Invoke-based helpers, because this still runs on
                // the worker thread.
                this.DisplayFeedbackSubmitted(success);
            }));
            thread.Start();
        }

        /// <summary>
        /// Called from the worker thread, so every control change goes through Invoke. The 4 second
        /// sleep blocks that worker, not the UI, while the result stays on screen.
        /// </summary>
        private void DisplayFeedbackSubmitted(bool success)
        {
            if (this.panelFeedbackSubmitted.InvokeRequired)
            {
                this.panelFeedbackSubmitted.Invoke(new MethodInvoker(delegate {
                    this.panelFeedbackSubmitted.BringToFront();
                }));
            }
            else
            {
                this.panelFeedbackSubmitted.BringToFront();
            }
            // The label text is set after its panel is raised, so the result panel can appear for
            // a moment with its previous text.
            if (success)
            {
                this.SetFeedbackSubmissionText(LyncStatusManagerTexts.ThanksForFeedback);
            }
            else
            {
                this.SetFeedbackSubmissionText(LyncStatusManagerTexts.FailedSendingFeedback);
            }
            Thread.Sleep(4000);
            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(delegate {
                    // Puts the options panel back on top and sends the feedback, spinner and
                    // result panels behind it.
                    this.ToggleMainPanels(true);
                }));
            }
            else
            {
                this.ToggleMainPanels(true);
            }
        }

        private void SetFeedbackSubmissionText(string text)
        {
            if (this.labelFeedbackSubmissionResult.InvokeRequired)
            {
                this.labelFeedbackSubmissionResult.Invoke(new MethodInvoker(delegate {
                    this.labelFeedbackSubmissionResult.Text = text;
                }));
            }
            else
            {
                this.labelFeedbackSubmissionResult.Text = text;
            }
        }

        private void buttonCancelFeedback_Click(object sender, EventArgs e)
        {
            // Returns to the options panel without clearing the description, so text typed so far
            // is still there next time.
            this.ToggleMainPanels(true);
        }

        private void textBoxFeedbackDescription_TextChanged(object sender, EventArgs e)
        {
            // Only ever sets the flag to true. Deleting all the text leaves Submit enabled until
            // the box loses focus and TextBoxFeedbackDescription_LostFocus calls ResetDescription.
            if (!string.IsNullOrEmpty(this.textBoxFeedbackDescription.Text) && !this.IsEdited)
            {
                this.IsEdited = true;
            }
        }

        /// <summary>
        /// On first entry the italic placeholder is cleared and the font switches to regular for
        /// typing; text the user already typed is kept.
        /// </summary>
        private void textBoxFeedbackDescription_Enter(object sender, EventArgs e)
        {
            if (!this.IsEdited)
            {
                // Clearing the text raises TextChanged with an empty string, which does not set
                // IsEdited.
                this.textBoxFeedbackDescription.Text = string.Empty;
            }
            // A new Font object is created on every entry into the box.
            this.textBoxFeedbackDescription.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Regular, GraphicsUnit.Point, 0);
        }

        /// <summary>
        /// Leaving an empty box restores the placeholder and disables Submit again.
        /// </summary>
        private void TextBoxFeedbackDescription_LostFocus(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBoxFeedbackDescription.Text))
            {
                // A box that still holds text keeps it, along with IsEdited and the enabled Submit
                // button.
                this.ResetDescription();
            }
        }

        /// <summary>
        /// Setting Text here raises TextChanged with the placeholder text, which would set
        /// IsEdited, so the flag is cleared last.
        /// </summary>
        private void ResetDescription()
        {
            this.textBoxFeedbackDescription.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.textBoxFeedbackDescription.Text = LyncStatusManagerTexts.FeedbackDescriptionText;
            this.IsEdited = false;
        }

        /// <summary>
        /// Moves focus to a zero-size label so the description box raises Leave when the panel
        /// background is clicked.
        /// </summary>
        private void panelFeedback_Click(object sender, EventArgs e)
        {
            this.labelHidden.Focus();
        }

        /// <summary>
        /// True when a newer version was offered, false when this is the latest, null when the
        /// check failed.
        /// </summary>
        private bool? CheckForUpdates()
        {
            // Stays null unless both version strings parse, which is how a failed check reaches
            // buttonCheckForUpdates_Click.
            bool? result = null;
            // Runs on the UI thread, so the window stops responding until the download returns or
            // fails; a null or blank response means the check failed.
            string text = this.downloadString(this.url_config);
            if (!string.IsNullOrWhiteSpace(text))
            {
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, the downloaded XML cannot pull in external entities or
                    // DTDs.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(text);
                    // A missing node makes InnerText throw; the empty catch below leaves that, and
                    // any malformed version string, a failed check.
                    string downloadURL = xmlDocument.SelectSingleNode("/outlook/updateInfo/downloadURL").InnerText;
                    string latestVersionText = xmlDocument.SelectSingleNode("/outlook/updateInfo/latestVersion").InnerText;
                    if (!string.IsNullOrWhiteSpace(latestVersionText))
                    {
                        // Version needs two to four numeric parts. A value such as "abc" or "1"
                        // throws, and the empty catch turns that into a failed check.
                        Version latestVersion = new Version(latestVersionText);
                        // GetPluginVersion yields three parts, e.g. "2.3.1", so the revision
                        // number never takes part in the comparison.
                        Version pluginVersion = new Version(this.GetPluginVersion());
                        // Set to false only once both versions have parsed, so reaching here means
                        // the check itself succeeded.
                        result = false;
                        // Example: latest "2.4.0" against plugin "2.3.1" gives true. Latest "2.3"
                        // against "2.3.0" gives false, because the missing build part counts as -1
                        // and ranks lower.
                        if (latestVersion > pluginVersion)
                        {
                            result = true;
                            // Shown modally; the method does not return until the user closes the
                            // dialog.
                            PromptForUpdateDialog promptForUpdateDialog = new PromptForUpdateDialog(latestVersionText, downloadURL);
                            promptForUpdateDialog.ShowDialog();
                            promptForUpdateDialog.Dispose();
                        }
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Any network failure returns null instead of throwing. The client is made inside the lock
        /// and disposed at the end.
        /// </summary>
        private string downloadString(string url)
        {
            WebClient webClient = null;
            try
            {
                lock (this.webClientLock)
                {
                    webClient = new WebClient();
                    // Returns from inside the lock. The finally block then disposes the client
                    // after the lock is released.
                    return webClient.DownloadString(url);
                }
            }
            catch
            {
            }
            finally
            {
                // Null when the WebClient constructor itself threw, hence the null-conditional
                // call.
                webClient?.Dispose();
            }
            return null;
        }

        private string GetPluginVersion()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            return version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            // The components field is never assigned in InitializeComponent, so here only the base
            // class disposal does any work.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places all four panels at (9, 7) at nearly the same size. The order in which they are
        /// added to Controls sets their stacking until the constructor calls ToggleMainPanels.
        /// Submit starts disabled, and the description box's Leave event is wired to
        /// TextBoxFeedbackDescription_LostFocus.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(LyncStatusManagerController.MainForm));
            checkBoxTogglePolling = new CheckBox();
            buttonSave = new Button();
            buttonCncl = new Button();
            labelPollingToggle = new Label();
            groupBoxOptions = new GroupBox();
            buttonSendFeedback = new Button();
            buttonCheckForUpdates = new Button();
            panelOptions = new Panel();
            labelVersion = new Label();
            panelFeedback = new Panel();
            comboBoxFeedbackType = new ComboBox();
            labelFeedbackType = new Label();
            buttonCancelFeedback = new Button();
            buttonSubmitFeedback = new Button();
            textBoxFeedbackDescription = new TextBox();
            labelHidden = new Label();
            panelWaitForFeedback = new Panel();
            labelSendingFeedback = new Label();
            pictureBoxSpinner = new PictureBox();
            panelFeedbackSubmitted = new Panel();
            labelFeedbackSubmissionResult = new Label();
            groupBoxOptions.SuspendLayout();
            panelOptions.SuspendLayout();
            panelFeedback.SuspendLayout();
            panelWaitForFeedback.SuspendLayout();
            ((ISupportInitialize)pictureBoxSpinner).BeginInit();
            panelFeedbackSubmitted.SuspendLayout();
            base.SuspendLayout();
            checkBoxTogglePolling.AutoSize = true;
            checkBoxTogglePolling.Location = new Point(249, 20);
            checkBoxTogglePolling.Margin = new Padding(2);
            checkBoxTogglePolling.Name = "checkBoxTogglePolling";
            checkBoxTogglePolling.Size = new Size(15, 14);
            checkBoxTogglePolling.TabIndex = 0;
            checkBoxTogglePolling.UseVisualStyleBackColor = true;
            buttonSave.Location = new Point(280, 127);
            buttonSave.Margin = new Padding(2);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new Size(63, 22);
            buttonSave.TabIndex = 3;
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new EventHandler(buttonSave_Click);
            buttonCncl.Location = new Point(213, 127);
            buttonCncl.Margin = new Padding(2);
            buttonCncl.Name = "buttonCncl";
            buttonCncl.Size = new Size(63, 22);
            buttonCncl.TabIndex = 4;
            buttonCncl.UseVisualStyleBackColor = true;
            buttonCncl.Click += new EventHandler(buttonCncl_Click);
            labelPollingToggle.AutoSize = true;
            labelPollingToggle.Location = new Point(17, 20);
            labelPollingToggle.Margin = new Padding(2, 0, 2, 0);
            labelPollingToggle.Name = "labelPollingToggle";
            labelPollingToggle.Size = new Size(229, 13);
            labelPollingToggle.TabIndex = 5;
            groupBoxOptions.Controls.Add(labelPollingToggle);
            groupBoxOptions.Controls.Add(checkBoxTogglePolling);
            groupBoxOptions.Location = new Point(2, 2);
            groupBoxOptions.Margin = new Padding(2);
            groupBoxOptions.Name = "groupBoxOptions";
            groupBoxOptions.Padding = new Padding(2);
            groupBoxOptions.Size = new Size(341, 50);
            groupBoxOptions.TabIndex = 6;
            groupBoxOptions.TabStop = false;
            buttonSendFeedback.Location = new Point(9, 58);
            buttonSendFeedback.Margin = new Padding(2);
            buttonSendFeedback.Name = "buttonSendFeedback";
            buttonSendFeedback.Size = new Size(157, 28);
            buttonSendFeedback.TabIndex = 7;
            buttonSendFeedback.UseVisualStyleBackColor = true;
            buttonSendFeedback.Click += new EventHandler(buttonSendFeedback_Click);
            buttonCheckForUpdates.Location = new Point(9, 90);
            buttonCheckForUpdates.Margin = new Padding(2);
            buttonCheckForUpdates.Name = "buttonCheckForUpdates";
            buttonCheckForUpdates.Size = new Size(157, 28);
            buttonCheckForUpdates.TabIndex = 8;
            buttonCheckForUpdates.UseVisualStyleBackColor = true;
            buttonCheckForUpdates.Click += new EventHandler(buttonCheckForUpdates_Click);
            panelOptions.Controls.Add(labelVersion);
            panelOptions.Controls.Add(buttonCncl);
            panelOptions.Controls.Add(buttonCheckForUpdates);
            panelOptions.Controls.Add(buttonSave);
            panelOptions.Controls.Add(buttonSendFeedback);
            panelOptions.Controls.Add(groupBoxOptions);
            panelOptions.Location = new Point(9, 7);
            panelOptions.Margin = new Padding(2);
            panelOptions.Name = "panelOptions";
            panelOptions.Size = new Size(352, 159);
            panelOptions.TabIndex = 9;
            labelVersion.AutoSize = true;
            labelVersion.Location = new Point(182, 98);
            labelVersion.Margin = new Padding(2, 0, 2, 0);
            labelVersion.Name = "labelVersion";
            labelVersion.Size = new Size(140, 13);
            labelVersion.TabIndex = 9;
            panelFeedback.Controls.Add(comboBoxFeedbackType);
            panelFeedback.Controls.Add(labelFeedbackType);
            panelFeedback.Controls.Add(buttonCancelFeedback);
            panelFeedback.Controls.Add(buttonSubmitFeedback);
            panelFeedback.Controls.Add(textBoxFeedbackDescription);
            panelFeedback.Controls.Add(labelHidden);
            panelFeedback.Location = new Point(9, 7);
            panelFeedback.Margin = new Padding(2);
            panelFeedback.Name = "panelFeedback";
            panelFeedback.Size = new Size(352, 159);
            panelFeedback.TabIndex = 7;
            panelFeedback.Click += new EventHandler(panelFeedback_Click);
            comboBoxFeedbackType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxFeedbackType.FormattingEnabled = true;
            comboBoxFeedbackType.Location = new Point(92, 102);
            comboBoxFeedbackType.Margin = new Padding(2);
            comboBoxFeedbackType.Name = "comboBoxFeedbackType";
            comboBoxFeedbackType.Size = new Size(152, 21);
            comboBoxFeedbackType.TabIndex = 4;
            labelFeedbackType.AutoSize = true;
            labelFeedbackType.Location = new Point(7, 105);
            labelFeedbackType.Margin = new Padding(2, 0, 2, 0);
            labelFeedbackType.Name = "labelFeedbackType";
            labelFeedbackType.Size = new Size(81, 13);
            labelFeedbackType.TabIndex = 3;
            buttonCancelFeedback.Location = new Point(283, 130);
            buttonCancelFeedback.Margin = new Padding(2);
            buttonCancelFeedback.Name = "buttonCancelFeedback";
            buttonCancelFeedback.Size = new Size(61, 24);
            buttonCancelFeedback.TabIndex = 2;
            buttonCancelFeedback.UseVisualStyleBackColor = true;
            buttonCancelFeedback.Click += new EventHandler(buttonCancelFeedback_Click);
            buttonSubmitFeedback.Enabled = false;
            buttonSubmitFeedback.Location = new Point(218, 130);
            buttonSubmitFeedback.Margin = new Padding(2);
            buttonSubmitFeedback.Name = "buttonSubmitFeedback";
            buttonSubmitFeedback.Size = new Size(61, 24);
            buttonSubmitFeedback.TabIndex = 1;
            buttonSubmitFeedback.UseVisualStyleBackColor = true;
            buttonSubmitFeedback.Click += new EventHandler(buttonSubmitFeedback_Click);
            textBoxFeedbackDescription.Location = new Point(2, 2);
            textBoxFeedbackDescription.Margin = new Padding(2);
            textBoxFeedbackDescription.Multiline = true;
            textBoxFeedbackDescription.Name = "textBoxFeedbackDescription";
            textBoxFeedbackDescription.Size = new Size(348, 96);
            textBoxFeedbackDescription.TabIndex = 0;
            textBoxFeedbackDescription.TextChanged += new EventHandler(textBoxFeedbackDescription_TextChanged);
            textBoxFeedbackDescription.Enter += new EventHandler(textBoxFeedbackDescription_Enter);
            textBoxFeedbackDescription.Leave += new EventHandler(TextBoxFeedbackDescription_LostFocus);
            labelHidden.AutoSize = true;
            labelHidden.Location = new Point(7, 131);
            labelHidden.Margin = new Padding(2, 0, 2, 0);
            labelHidden.Name = "labelHidden";
            labelHidden.Size = new Size(0, 13);
            labelHidden.TabIndex = 5;
            panelWaitForFeedback.Controls.Add(labelSendingFeedback);
            panelWaitForFeedback.Controls.Add(pictureBoxSpinner);
            panelWaitForFeedback.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Italic, GraphicsUnit.Point, 0);
            panelWaitForFeedback.ForeColor = SystemColors.ControlLight;
            panelWaitForFeedback.Location = new Point(9, 7);
            panelWaitForFeedback.Margin = new Padding(2);
            panelWaitForFeedback.Name = "panelWaitForFeedback";
            panelWaitForFeedback.Size = new Size(352, 157);
            panelWaitForFeedback.TabIndex = 5;
            labelSendingFeedback.AutoSize = true;
            labelSendingFeedback.Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelSendingFeedback.ForeColor = SystemColors.ControlText;
            labelSendingFeedback.Location = new Point(100, 63);
            labelSendingFeedback.Margin = new Padding(2, 0, 2, 0);
            labelSendingFeedback.Name = "labelSendingFeedback";
            labelSendingFeedback.Size = new Size(170, 17);
            labelSendingFeedback.TabIndex = 1;
            pictureBoxSpinner.Image = (Image)componentResourceManager.GetObject("pictureBoxSpinner.Image");
            pictureBoxSpinner.InitialImage = null;
            pictureBoxSpinner.Location = new Point(72, 58);
            pictureBoxSpinner.Margin = new Padding(2);
            pictureBoxSpinner.Name = "pictureBoxSpinner";
            pictureBoxSpinner.Size = new Size(24, 26);
            pictureBoxSpinner.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxSpinner.TabIndex = 0;
            pictureBoxSpinner.TabStop = false;
            panelFeedbackSubmitted.Controls.Add(labelFeedbackSubmissionResult);
            panelFeedbackSubmitted.Location = new Point(9, 7);
            panelFeedbackSubmitted.Margin = new Padding(2);
            panelFeedbackSubmitted.Name = "panelFeedbackSubmitted";
            panelFeedbackSubmitted.Size = new Size(352, 159);
            panelFeedbackSubmitted.TabIndex = 2;
            labelFeedbackSubmissionResult.AutoSize = true;
            labelFeedbackSubmissionResult.Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelFeedbackSubmissionResult.Location = new Point(56, 63);
            labelFeedbackSubmissionResult.Margin = new Padding(2, 0, 2, 0);
            labelFeedbackSubmissionResult.Name = "labelFeedbackSubmissionResult";
            labelFeedbackSubmissionResult.Size = new Size(46, 17);
            labelFeedbackSubmissionResult.TabIndex = 0;
            labelFeedbackSubmissionResult.Text = "label4";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(368, 173);
            base.Controls.Add(panelFeedbackSubmitted);
            base.Controls.Add(panelOptions);
            base.Controls.Add(panelFeedback);
            base.Controls.Add(panelWaitForFeedback);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            base.Margin = new Padding(2);
            base.MaximizeBox = false;
            base.Name = "MainForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            groupBoxOptions.ResumeLayout(false);
            groupBoxOptions.PerformLayout();
            panelOptions.ResumeLayout(false);
            panelOptions.PerformLayout();
            panelFeedback.ResumeLayout(false);
            panelFeedback.PerformLayout();
            panelWaitForFeedback.ResumeLayout(false);
            panelWaitForFeedback.PerformLayout();
            ((ISupportInitialize)pictureBoxSpinner).EndInit();
            panelFeedbackSubmitted.ResumeLayout(false);
            panelFeedbackSubmitted.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
