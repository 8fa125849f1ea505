/*
 * Runs a single-instance console process that mirrors phone call status into the user's Lync
 * presence. Main checks the mutex and the polling flag, then WaitForLyncClient blocks until a
 * signed-in client exists. After that, Startup subscribes to presence changes and starts the
 * timer. Each Timer_Elapsed tick reads the call status, publishes Busy when a call begins and Free
 * when it ends, and uses _inCallOrMeeting so it acts only on those transitions.
 * Contact_ContactInformationChanged keeps the user's own state from outside calls in
 * _previousClientState, which Startup republishes after a reconnect and Exit publishes on
 * shutdown.
 */
using Common.Helpers;
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using Microsoft.Lync.Model;
using Common.Models;
using Common.RegistryOperations;
using VODInterface;
using System.Security.Principal;
using Common;
using System.Runtime.InteropServices;
namespace LyncStatusManager
{
    class Program
    {
        /// <summary>
        /// Elapsed runs on a thread-pool thread, so Timer_Elapsed, WaitForLyncClient and the Lync
        /// event handler all share these static fields.
        /// </summary>
        static System.Timers.Timer _pollingTimer = new System.Timers.Timer();
        /// <summary>
        /// True from the tick that publishes a call state until the tick that sees the call end. It
        /// gates both republishing and the capture of _previousClientState.
        /// </summary>
        static bool _inCallOrMeeting = false;

        /// <summary>
        /// The name ends with the Windows user name, giving one instance per user, and the
        /// constructor asks for ownership at once.
        /// </summary>
        static Mutex mutex = new Mutex(true, String.Concat("8x8LyncStatusManager", System.Environment.UserName));

        /// <summary>
        /// Registry seconds converted to milliseconds, so 5 becomes 5000. The value serves both as
        /// the timer interval and as the sleep between client checks.
        /// </summary>
        static readonly int _pollingInterval = RegistryUtils.GetPollingIntervalInSeconds() * 1000;
        static void Main(string[] args)
        {
            // A zero timeout returns immediately. When another process of the same user holds the
            // mutex, this instance quits.
            if (!mutex.WaitOne(TimeSpan.Zero, true))
            {
                return;
            }

            // Releases the hold taken by WaitOne. When the constructor created the mutex,
            // ownership from the constructor remains for the life of the process.
            mutex.ReleaseMutex();

            Logger.InitLog("8x8LyncPresence.log");
            Logger.LoggerLevel = Logger.LEVEL_HIGH;
            Logger.LogInfo("Starting presence updater...");

            if(!LyncStatusManager.IsConsoleVisible)
                WinAPI.HideConsole();

            if (!RegistryUtils.IsPollingEnabled())
            {
                Logger.LogWarning("Presence update is disabled. Closing");
                return;
            }
            _pollingTimer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            _pollingTimer.Interval = _pollingInterval;
            LyncStatusManager.ConditionalWriteLine("Set polling interval: " + _pollingInterval);
            WaitForLyncClient();
            // Blocks the main thread. The timer and Lync events keep running on other threads
            // until console input arrives.
            Console.Read();
            Exit();
        }

        static LyncClient _theClient = null;
        static LyncClientState _previousClientState = null;
        /// <summary>
        /// Fixed state published when a call ends. Because it is already Free, SetLyncActivity
        /// leaves it unchanged.
        /// </summary>
        static LyncClientState _freeState = new LyncClientState { ActivityId = Properties.Settings.Default.Available, Availability = ContactAvailability.Free };

        static void Contact_ContactInformationChanged(object sender, ContactInformationChangedEventArgs e)
        {
            LyncStatusManager.ConditionalWriteLine("Contact info changed event triggered.");
            if (_theClient != null && _theClient.State == ClientState.SignedIn)
            {
                LyncStatusManager.ConditionalWriteLine("Client is signed in.");
                var c = LyncStatusManager.GetCurrentClientState(_theClient.Self.Contact);
                LyncStatusManager.ConditionalWriteLine("CIC: current status: " + c.ActivityId);
                // Skipped during a call so the Busy state this process publishes is not remembered
                // as the user's own state.
                if (!_inCallOrMeeting)
                {
                    LyncStatusManager.ConditionalWriteLine("CIC: Not in a meeting. Storing previous client state as: " + c.ActivityId);
                    _previousClientState = c;
                }
            }
        }

        static void Exit()
        {
            LyncStatusManager.ConditionalWriteLine("Stopping presence updater...");
            // Restores the state captured outside calls. The publish is only started before
            // Logger.Close and Environment.Exit end the process.
            LyncStatusManager.SetLyncActivity(_theClient, _previousClientState);
            Logger.Close();
            Environment.Exit(0);
        }


        /// <summary>
        /// check the call status, and update lync accordingly.
        /// </summary>
        static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            LyncStatusManager.ConditionalWriteLine("Timer elapsed...");
            if (!RegistryUtils.IsPollingEnabled())
            {
                Logger.LogWarning("Presence update is disabled.");
                LyncStatusManager.ConditionalWriteLine("Presence update is disabled.");
                // Exit ends the process through Environment.Exit, so nothing after this runs.
                Exit();
            }
            try
            {
                if (_theClient == null || _theClient.State != ClientState.SignedIn)
                {
                    LyncStatusManager.ConditionalWriteLine("TE: Client is null or not signed in...");
                    WaitForLyncClient();
                    return;
                }

                var vodSays = LyncStatusManager.GetCurrentActivityIdFromVOD();

                //**** -> In a call.
                if (vodSays.Availability == ContactAvailability.Busy)
                {
                    // Publishes only on the first Busy tick of a call. The flag is set before
                    // publishing so the change event raised by that publish is not stored as the
                    // user's state.
                    if (!_inCallOrMeeting)
                    {
                        _inCallOrMeeting = true;
                        LyncStatusManager.ConditionalWriteLine("Setting VOD status to lync: " + vodSays.ActivityId);
                        LyncStatusManager.SetLyncActivity(_theClient, vodSays);
                    }
                }
                else
                {
                    //*** -> Not in a call
                    if (_inCallOrMeeting)
                    {
                        LyncStatusManager.ConditionalWriteLine("Setting previous status to lync: " + _previousClientState.ActivityId);
                        _inCallOrMeeting = false;
                        // Publishes the fixed Free state; _previousClientState is read only for
                        // the trace line above.
                        LyncStatusManager.SetLyncActivity(_theClient, _freeState);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                LyncStatusManager.ConditionalWriteLine(ex.Message);
            }
        }

        /// <summary>
        /// re-try to setup lync client.
        /// </summary>
        static void WaitForLyncClient()
        {
            LyncStatusManager.ConditionalWriteLine("Waiting for lync client...");
            // Stops the timer and drops the old client, so no tick runs while waiting. Startup
            // starts the timer again.
            Reset();
            while (true)
            {
                if (!RegistryUtils.IsPollingEnabled())
                {
                    Logger.LogWarning("Presence update is disabled.");
                    LyncStatusManager.ConditionalWriteLine("Presence update is disabled.");
                    Exit();
                }
                try
                {
                    if (_theClient == null)
                    {
                        LyncStatusManager.ConditionalWriteLine("Getting lync client...");
                        _theClient = LyncClient.GetClient(false);
                    }
                    // A client that is invalid, shutting down or without capabilities is dropped
                    // and fetched again on the next pass.
                    if (_theClient.State == ClientState.Invalid || _theClient.State == ClientState.ShuttingDown || _theClient.Capabilities == LyncClientCapabilityTypes.Invalid)
                    {
                        LyncStatusManager.ConditionalWriteLine("Client is invalid.");
                        _theClient = null;
                    }
                    if (_theClient == null)
                    {
                        LyncStatusManager.ConditionalWriteLine("Waiting for lync client(invalid) to start...");
                    }
                    else if (_theClient.State != ClientState.SignedIn)
                    {
                        LyncStatusManager.ConditionalWriteLine("Waiting for the lync client to sign in...");
                    }
                    else
                    {
                        Startup();
                        break;
                    }
                }
                catch (ClientNotFoundException)
                {
                    // GetClient throws this while no Lync client is running, so the loop waits and
                    // retries.
                    LyncStatusManager.ConditionalWriteLine("Waiting for lync client to start....");
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    LyncStatusManager.ConditionalWriteLine(ex.Message);
                    // Any other error drops the client, which is fetched again on the next pass.
                    _theClient = null;
                }

                // Sleeps one polling interval between passes, on whichever thread called this
                // method, either main or a timer thread.
                Thread.Sleep(_pollingInterval);
            }
        }

        /// <summary>
        /// attach listener to track lync presence changes.
        /// </summary>
        static void Startup()
        {
            LyncStatusManager.ConditionalWriteLine("Attaching listeners...");
            // Non-null after a reconnect, when the state remembered before the client was lost is
            // published again. On the first start the current state is captured instead.
            if (_previousClientState != null)
            {
                LyncStatusManager.ConditionalWriteLine("Previous client state is not null:" + _previousClientState.ActivityId);
                LyncStatusManager.SetLyncActivity(_theClient, _previousClientState);
            }
            else
            {
                LyncStatusManager.ConditionalWriteLine("Previous client state is null. Setting previous state.");
                _previousClientState = LyncStatusManager.GetCurrentClientState(_theClient.Self.Contact);
                LyncStatusManager.ConditionalWriteLine("Set state: " + _previousClientState.ActivityId);
            }

            // Reset removes this handler before a client is dropped, so each client carries one
            // subscription.
            _theClient.Self.Contact.ContactInformationChanged += new EventHandler<ContactInformationChangedEventArgs>(Contact_ContactInformationChanged);

            _pollingTimer.Start();
            LyncStatusManager.ConditionalWriteLine("Listeners attached.");
        }

        /// <summary>
        /// reset to default values.
        /// </summary>
        static void Reset()
        {
            LyncStatusManager.ConditionalWriteLine("Reset");
            if (_pollingTimer.Enabled)
                _pollingTimer.Stop();

            if (_theClient != null)
            {
                LyncStatusManager.ConditionalWriteLine("RS:Client not null.");
                try
                {
                    // Reading Self can throw once the client is gone, hence the try. Removing with
                    // a new delegate works because delegates compare by target and method.
                    if (_theClient.Self.Contact != null)
                    {
                        _theClient.Self.Contact.ContactInformationChanged -= new EventHandler<ContactInformationChangedEventArgs>(Contact_ContactInformationChanged);
                        LyncStatusManager.ConditionalWriteLine("RS:Removed contact changed event.");
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    LyncStatusManager.ConditionalWriteLine(ex.Message);
                }
            }
            _theClient = null;
            // Cleared so the first Busy tick after reconnecting publishes again.
            _inCallOrMeeting = false;
            LyncStatusManager.ConditionalWriteLine("End Reset.");
        }
    }
}
