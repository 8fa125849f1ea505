using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TextResources;

namespace UIElements
{
    /// <summary>
    /// Says that a newer version is available; Download opens its link, Cancel closes.
    /// </summary>
    public class PromptForUpdateDialog : InfoDialog
    {
        private Button buttonCancel;

        public PromptForUpdateDialog(string latestVersion, string downloadUrl)
            : base(GlobalTexts.CheckForUpdates, string.Format(UIElementsTexts.UpdateAvailable, latestVersion))
        {
            buttonCancel = new Button();
            // OK moves left to make room for Cancel at 237 and becomes the Download button.
            buttonOK.Location = new Point(156, 60);
            buttonOK.Text = UIElementsTexts.Download;
            // Process.Start with a link opens it in the default handler.
            buttonOK.Click += delegate { Process.Start(downloadUrl); };
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(237, 60);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.Text = GlobalTexts.Cancel;
            buttonCancel.UseVisualStyleBackColor = true;
            // Escape presses Cancel, which closes the dialog with DialogResult.Cancel.
            CancelButton = buttonCancel;
            Controls.Add(buttonCancel);
        }
    }
}
