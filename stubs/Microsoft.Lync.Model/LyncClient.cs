// Stand-in for the Lync client SDK (Microsoft.Lync.Model): the client, the signed-in user and the
// contact list, read live from the state that the stand-in client program "lync" keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Lync.Model
{
    public class LyncClient
    {
        private LyncClient() { }

        public static LyncClient GetClient()
        {
            return GetClient(false);
        }

        /// <summary>Attaches to the running client; the stand-in never starts one.</summary>
        public static LyncClient GetClient(bool startClient)
        {
            if (!StandInState.ClientRuns())
                throw new ClientNotFoundException();
            return new LyncClient();
        }

        public ClientState State
        {
            get
            {
                if (!StandInState.ClientRuns())
                    return ClientState.Invalid;
                return StandInState.Read().SignedIn ? ClientState.SignedIn : ClientState.SignedOut;
            }
        }

        public LyncClientCapabilityTypes Capabilities
        {
            get { return StandInState.ClientRuns() ? LyncClientCapabilityTypes.Presence : LyncClientCapabilityTypes.Invalid; }
        }

        public Self Self { get; } = new Self();

        public ContactManager ContactManager { get; } = new ContactManager();
    }

    public class Self
    {
        public Contact Contact { get; } = new Contact(null);

        /// <summary>Stores both values, raises ContactInformationChanged, then calls the callback.</summary>
        public IAsyncResult BeginPublishContactInformation(Dictionary<PublishableContactInformationType, object> values, AsyncCallback callback, object state)
        {
            var publish = new Task(_ =>
            {
                var current = StandInState.Read();
                current.Availability = (ContactAvailability)values[PublishableContactInformationType.Availability];
                current.ActivityId = (string)values[PublishableContactInformationType.ActivityId];
                current.Write();
                Contact.CheckForChange();
            }, state);
            // The publish runs on the calling thread and the callback is called before this
            // returns, whereas the Lync SDK completes a publish asynchronously.
            publish.RunSynchronously();
            callback?.Invoke(publish);
            return publish;
        }
    }

    public class ContactManager
    {
        /// <summary>Finds a contact by its address, with or without "sip:".</summary>
        public Contact GetContactByUri(string contactUri)
        {
            string address = contactUri.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) ? contactUri.Substring(4) : contactUri;
            string record = StandInState.Read().Contacts.FirstOrDefault(c =>
                string.Equals(c.Split('|')[0].Replace("sip:", ""), address, StringComparison.OrdinalIgnoreCase));
            if (record == null)
                throw new ArgumentException("No contact with the address " + contactUri);
            return new Contact(record.Split('|'));
        }
    }

    public class Contact
    {
        /// <summary>address, first name, last name, then EndpointType=number fields; null for the user.</summary>
        private readonly string[] _record;
        private Timer _watch;
        private string _lastPresence;
        private EventHandler<ContactInformationChangedEventArgs> _changed;

        internal Contact(string[] record)
        {
            _record = record;
        }

        /// <summary>
        /// Raised on a publish and when a person changes the presence in the client, which is seen
        /// by watching the state.
        /// </summary>
        public event EventHandler<ContactInformationChangedEventArgs> ContactInformationChanged
        {
            add
            {
                _changed += value;
                if (_watch == null)
                {
                    _lastPresence = Presence(StandInState.Read());
                    _watch = new Timer(_ => CheckForChange(), null, 250, 250);
                }
            }
            remove { _changed -= value; }
        }

        internal void CheckForChange()
        {
            lock (this)
            {
                string presence = Presence(StandInState.Read());
                if (presence == _lastPresence) return;
                _lastPresence = presence;
            }
            _changed?.Invoke(this, new ContactInformationChangedEventArgs());
        }

        private static string Presence(StandInState state)
        {
            return (int)state.Availability + "/" + state.ActivityId;
        }

        public object GetContactInformation(ContactInformationType type)
        {
            switch (type)
            {
                case ContactInformationType.Availability:
                    return StandInState.Read().Availability;
                case ContactInformationType.ActivityId:
                    return StandInState.Read().ActivityId;
                case ContactInformationType.FirstName:
                    return _record?[1] ?? string.Empty;
                case ContactInformationType.LastName:
                    return _record?[2] ?? string.Empty;
                case ContactInformationType.ContactEndpoints:
                    var endpoints = new List<object>();
                    foreach (string field in (_record ?? new string[0]).Skip(3))
                    {
                        string[] parts = field.Split(new[] { '=' }, 2);
                        endpoints.Add(new ContactEndpoint { Type = (ContactEndpointType)Enum.Parse(typeof(ContactEndpointType), parts[0]), DisplayName = parts[1] });
                    }
                    return endpoints;
                default:
                    return null;
            }
        }
    }
}
