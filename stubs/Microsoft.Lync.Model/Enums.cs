// Stand-in for the Lync client SDK (Microsoft.Lync.Model): the enumerations and exception that the
// programs use. No registry serves the real SDK, and the Lync client is a host program.
using System;

namespace Microsoft.Lync.Model
{
    public enum ClientState { Invalid, SignedOut, SignedIn, ShuttingDown }

    public enum LyncClientCapabilityTypes { Invalid, Presence }

    /// <summary>Presence values; the numbers are what the client stores and publishes.</summary>
    public enum ContactAvailability
    {
        Free = 3500,
        FreeIdle = 5000,
        Busy = 6500,
        BusyIdle = 7500,
        DoNotDisturb = 9500,
        TemporarilyAway = 12500,
        Away = 15500,
        Offline = 18500
    }

    public enum PublishableContactInformationType { Availability, ActivityId }

    public enum ContactInformationType { Availability, ActivityId, CalendarData, FirstName, LastName, Photo, ContactEndpoints }

    public enum ContactEndpointType { Invalid, Lync, WorkPhone, MobilePhone, HomePhone, OtherPhone, VoiceMail }

    public class ContactEndpoint
    {
        public ContactEndpointType Type { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class ContactInformationChangedEventArgs : EventArgs { }

    public class ClientNotFoundException : Exception
    {
        public ClientNotFoundException() : base("The Lync client is not running.") { }
    }
}
