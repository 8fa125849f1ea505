using System.Drawing;
using System.Windows.Forms;
using Common.Enums;
using Common.GA;
using Common.Models;
using TextResources;
using VODInterface;

namespace UIElements
{
    /// <summary>
    /// Lets the user pick one of a callee's phone numbers: the name, the photo when there is one,
    /// the logo, and a row with a call button for each phone. Choosing one tracks the event and
    /// dials it.
    /// </summary>
    public class CallDialog : Form
    {
        private const int RowHeight = 28;

        private readonly EventAction _action;

        private readonly VODUserInfo _userInfo;

        public CallDialog(CalleeInfo callee, EventAction action, VODUserInfo userInfo, bool topMost)
        {
            _action = action;
            _userInfo = userInfo;
            SuspendLayout();
            // The photo box is hidden, not left empty, when the callee has no photo; the name
            // label keeps its place either way.
            Controls.Add(new PictureBox { Image = callee.ProfilePic, Location = new Point(12, 12), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom, Visible = callee.ProfilePic != null });
            Controls.Add(new Label { Text = callee.FullName, Location = new Point(66, 28), AutoSize = true, Font = new Font("Microsoft Sans Serif", 10.2f, FontStyle.Bold, GraphicsUnit.Point, 0) });
            Controls.Add(new PictureBox { Image = callee.DravaZoLogo, Location = new Point(264, 12), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom });
            int top = 72;
            foreach (PhoneData phone in callee.Phones)
            {
                Controls.Add(new Label { Text = phone.Description, Location = new Point(12, top + 5), Size = new Size(80, 13) });
                Controls.Add(new Label { Text = phone.FormattedPhoneNumber, Location = new Point(96, top + 5), Size = new Size(170, 13) });
                // The phone rides in Tag so that one shared click handler knows which number its
                // button dials.
                var buttonCall = new Button { Image = phone.CallIcon, Location = new Point(276, top), Size = new Size(36, 24), Tag = phone, UseVisualStyleBackColor = true };
                buttonCall.Click += buttonCall_Click;
                Controls.Add(buttonCall);
                // A row is 28 px and the button 24 px, leaving 4 px between rows.
                top += RowHeight;
            }
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            // The height follows the rows; two phones give 72 + 2 * 28 + 8 = 136, and no phones
            // leave only the header.
            ClientSize = new Size(324, top + 8);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = string.Format(UIElementsTexts.CallTitle, callee.FullName);
            TopMost = topMost;
            ResumeLayout(false);
        }

        private void buttonCall_Click(object sender, System.EventArgs e)
        {
            // Only call buttons get this handler, and each carries a PhoneData in Tag.
            PhoneData phone = (PhoneData)((Button)sender).Tag;
            GoogleAnalytics.TrackEventAsync(EventCategory.ClickToCall, _action, _userInfo);
            VODActionsManager.Call(phone.PhoneNumberRaw);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
