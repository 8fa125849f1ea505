/*
 * Reads and publishes the signed-in Lync user's own presence as an availability and activity-id
 * pair, and turns the call status returned by VODActionsManager into such a pair. Program takes a
 * LyncClientState from the contact, asks GetCurrentActivityIdFromVOD on each poll what the phone
 * reports, and passes either state to SetLyncActivity. SetLyncActivity publishes only for a
 * signed-in client, and it turns Away and idle states into Free first. All tracing goes through
 * ConditionalWriteLine, which writes only when the registry says the console is visible.
 */
using System;
using System.Collections.Generic;
using Microsoft.Lync.Model;
using Common.RegistryOperations;
using Common.Models;
using VODInterface;
namespace LyncStatusManager
{
    /// <summary>
    /// Holds one presence snapshot. Availability and ActivityId are published together, and
    /// SetLyncActivity may overwrite both on the same instance.
    /// </summary>
    public class LyncClientState
    {
        public ContactAvailability Availability { get; set; }
        public string ActivityId { get; set; }
    }
    public static class LyncStatusManager
    {
        /// <summary>
        /// Read from the registry once, when the type is first used. A later registry change has no
        /// effect on tracing or on whether Program hides the console.
        /// </summary>
        public static readonly bool IsConsoleVisible = RegistryUtils.IsConsoleVisible();

        public static LyncClientState GetCurrentClientState(Contact c)
        {
            ConditionalWriteLine("Get current client state.");
            return new LyncClientState { Availability = GetLyncAvailability(c), ActivityId = GetLyncActivityID(c) };
        }

        /// <summary>
        /// Only the first entry of calls is examined. A first callee of "Virtual Office Meeting"
        /// gives Busy with InAmeeting, and any other callee gives Busy with InAcall. A null result
        /// or an empty list gives Free with Available.
        /// </summary>
        public static LyncClientState GetCurrentActivityIdFromVOD()
        {
            ConditionalWriteLine("Get vod status.");
            var callDetails = VODActionsManager.GetCallStatus<CallDetails>((string msg) =>
            {
                ConditionalWriteLine(msg);
            });
            if (callDetails != null && callDetails.calls != null && callDetails.calls.Count > 0)
            {
                ConditionalWriteLine("Callee: " + callDetails.calls[0].callee);
                if (callDetails.calls[0].callee == "Virtual Office Meeting")
                    return new LyncClientState { ActivityId = Properties.Settings.Default.InAmeeting, Availability = ContactAvailability.Busy };
                return new LyncClientState { ActivityId = Properties.Settings.Default.InAcall, Availability = ContactAvailability.Busy };
            }
            ConditionalWriteLine("Call details might be null.");
            return new LyncClientState { ActivityId = Properties.Settings.Default.Available, Availability = ContactAvailability.Free };
        }

        public static bool SetLyncActivity(LyncClient lyncClient, LyncClientState state)
        {
            ConditionalWriteLine("SetLyncActivity.");
            // A null client or one that is not signed in returns false without publishing and
            // leaves state untouched.
            if (lyncClient != null && lyncClient.State == ClientState.SignedIn)
            {
                try
                {
                    // Idle availabilities, and Away, are published as Free with the
                    // Available activity. Note this overwrites the caller's object, so a stored
                    // previous state is changed too.
                    if (state.Availability == ContactAvailability.Away || state.Availability == ContactAvailability.FreeIdle || state.Availability == ContactAvailability.BusyIdle)
                    {
                        state.Availability = ContactAvailability.Free;
                        state.ActivityId = Properties.Settings.Default.Available;
                    }
                    var values = new Dictionary<PublishableContactInformationType, object>();
                    values.Add(PublishableContactInformationType.Availability, state.Availability);
                    values.Add(PublishableContactInformationType.ActivityId, state.ActivityId);
                    // Publishing is asynchronous and Callback ignores the result, so true means
                    // the publish was started, not that it completed.
                    lyncClient.Self.BeginPublishContactInformation(values, Callback, null);
                    ConditionalWriteLine("Success SetLyncActivity.");
                    return true;
                }
                catch (Exception ex)
                {
                    Common.Logger.LogError(ex);
                    ConditionalWriteLine(ex.Message);
                    return false;
                }
            }
            return false;
        }

        public static bool ShouldUpdatePresence(LyncClient client)
        {
            ConditionalWriteLine("ShouldUpdatePresence");
            // Only an availability of exactly Free counts: Busy, Away, idle and every other value
            // return false. client must not be null.
            var result = GetLyncAvailability(client.Self.Contact) == ContactAvailability.Free;
            if (!result)
                ConditionalWriteLine("Availability not FREE - should not update presence!");
            return result;
        }

        private static ContactAvailability GetLyncAvailability(Contact c)
        {
            ConditionalWriteLine("GetLyncAvailability");
            // GetContactInformation returns object, and the cast expects the availability to be
            // stored as a ContactAvailability.
            return (ContactAvailability)c.GetContactInformation(ContactInformationType.Availability);
        }

        private static string GetLyncActivity(Contact c)
        {
            ConditionalWriteLine("GetLyncActivity");
            // Reads the calendar data entry, not the activity id, as a string.
            return (string)c.GetContactInformation(ContactInformationType.CalendarData);
        }

        private static string GetLyncActivityID(Contact c)
        {
            ConditionalWriteLine("GetLyncActivityID");
            return (string)c.GetContactInformation(ContactInformationType.ActivityId);
        }

        private static void Callback(IAsyncResult ar) { }

        public static bool IsSignedIn(LyncClient client)
        {
            ConditionalWriteLine("IsSignedIn");
            return client.State == ClientState.SignedIn;
        }

        public static void ConditionalWriteLine(String text)
        {
            // Uses the flag cached at type initialisation, so no registry read happens per trace
            // line.
            if (IsConsoleVisible)
                Console.WriteLine(text);
        }
    }
}
