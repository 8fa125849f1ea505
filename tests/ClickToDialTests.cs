using System.Linq;
using System.Windows.Forms;
using Common.Enums;
using Common.Models;
using Microsoft.Lync.Model;
using UIElements;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The parts that the click-to-dial app joins: the Lync contact, the CallDialog and the dial.
    /// </summary>
    [Collection("StandIns")]
    public class ClickToDialTests
    {
        public ClickToDialTests()
        {
            // No call from an earlier test is left running on the softphone.
            StandIns.Touch();
            StandIns.Softphone("end");
        }

        [Fact]
        public void FromLyncContact_keeps_only_phone_endpoints_with_digits()
        {
            var contact = LyncClient.GetClient().ContactManager.GetContactByUri("alice@example.com");

            CalleeInfo callee = CalleeInfo.FromLyncContact(contact);

            Assert.Equal("Alice Smith", callee.FullName);
            Assert.Null(callee.ProfilePic);
            // Each phone gives its description and its raw number as the contact lists them.
            Assert.Equal(new[] { "Work:+1 (212) 555-0100", "Mobile:+1 212 555 0101" }, callee.Phones.Select(p => p.Description + ":" + p.PhoneNumberRaw));
        }

        [Fact]
        public void CallDialog_dials_the_chosen_phone()
        {
            var callee = CalleeInfo.FromLyncContact(LyncClient.GetClient().ContactManager.GetContactByUri("sip:alice@example.com"));
            // No user info is passed, so the click is tracked without a user.
            using (var dialog = new CallDialog(callee, EventAction.CallStartedFromLync, null, false))
            {
                // Showing the dialog is needed because PerformClick does nothing on a button that
                // is not visible.
                dialog.Show();
                var callButtons = dialog.Controls.OfType<Button>().ToList();
                Assert.Equal(2, callButtons.Count);

                callButtons[1].PerformClick();

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
            // The second button dials the second phone, and the softphone records its raw number.
            Assert.Contains("\"callee\":\"+1 212 555 0101\"", StandIns.Get("vod/calls"));
        }
    }
}
