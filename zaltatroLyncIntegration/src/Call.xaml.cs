using System;
using System.Linq;
using Microsoft.Lync.Model;
using UIElements;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Common;
using Common.Models;
using Common.Enums;
using Common.GA;
using VODInterface;

namespace _zaltatro_Lync_Integration
{
    /// <summary>
    /// Interaction logic for Call.xaml
    /// </summary>
    public partial class Call
    {
        public string firstName = String.Empty;
        public string lastName = String.Empty;

        public Call()
        {
             try
            {
                Logger.LogInfo("Starting call from lync to VOD");
                Click2Dial();
                // The window closes right after dialing; on an exception Close is skipped and only
                // the error is logged.
                Close();
            }
             catch (Exception e)
            {
                Logger.LogErrorWithGATracking(e, EventAction.LyncFail, null);
            }
        }

        public void Click2Dial()
        {
                var args = Environment.GetCommandLineArgs();
                VODUserInfo info = null;

                // Signs in to the phone service before any dialing, filling info for the usage
                // events below.
                VODActionsManager.Authenticate(ref info, false);

                LyncClient lc = LyncClient.GetClient();

                string sip = string.Empty;
                if (args.Length > 1)
                {
                    // The contact address is taken from the last command-line argument; index zero
                    // is the program path, so a run with no extra argument leaves sip empty.
                    sip = args[args.Length - 1];
                }

                // Takes the first user@domain address from the argument, ignoring any prefix
                // around it; yields an empty string when none is found.
                string onlyInSIP = Regex.Match(sip,
                            "\\b[A-Z0-9._-]+@[A-Z0-9][A-Z0-9.-]{0,61}[A-Z0-9]\\.[A-Z.]{2,6}\\b",
                            RegexOptions.IgnoreCase).Value;

                // In case the contact selected only has a PSTN value. Strip out the 
                // beginning tel info and send it to the model as the phone number to call.
                if (onlyInSIP == "")
                {
                    GoogleAnalytics.TrackEvent(EventCategory.Lync, EventAction.LyncFail, info);
                    // Every non-digit is removed, so a value like "tel:+1 (555) 010" becomes
                    // "1555010", dropping the plus sign.
                    onlyInSIP = Regex.Replace(sip, "[^\\d]", "");
                    VODActionsManager.Call(onlyInSIP);
                    return;
                }

                CalleeInfo model = CalleeInfo.FromLyncContact(lc.ContactManager.GetContactByUri(onlyInSIP));

                var phonecount = model.Phones.Count;
                string number = string.Empty;
                if (phonecount > 0)
                {
                    if (phonecount == 1)
                        number = model.Phones[0].PhoneNumberRaw;
                    else
                    {
                        // With several numbers the dialog handles the choice, and number stays
                        // empty here, so the call below only runs for a single number.
                        var callDialog = new CallDialog(model, EventAction.CallStartedFromLync, info, false)
                        {
                            StartPosition = FormStartPosition.CenterParent
                        };
                        callDialog.ShowDialog();
                        callDialog.Dispose();
                    }

                    //if at the end, we are left with a valid number (not empty) then call this number.
                    if (!String.IsNullOrEmpty(number))
                    {
                        GoogleAnalytics.TrackEvent(EventCategory.Lync, EventAction.CallStartedFromLync, info);
                        VODActionsManager.Call(number);
                    }
                }
                else
                {
                    var phoneNumberNotAvailableDialog = new PhoneNumberNotAvailableDialog {StartPosition = FormStartPosition.CenterParent};

                    phoneNumberNotAvailableDialog.ShowDialog();
                    phoneNumberNotAvailableDialog.Dispose();
                }
        }
    }
}
