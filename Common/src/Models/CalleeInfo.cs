/*
 * Describes a person to call: name, picture and a list of phone entries. FromLyncContact fills one
 * from a Lync contact by reading the first and last name, trying to load the photo, and turning
 * each endpoint other than Lync or Invalid into a PhoneData labelled through a static
 * type-to-label table. Every number passes through AddPhone, so one that fails its numeric check
 * is dropped silently.
 */
using System.Collections.Generic;
using System.Drawing;
using Common.Properties;
using Microsoft.Lync.Model;

namespace Common.Models
{
    public class CalleeInfo
    {
        /// <summary>
        /// Loaded from resources when each instance is created and readable only from outside.
        /// </summary>
        private Image _dravaZoLogo = Resources.eight_by_eight_logo;

        public CalleeInfo()
        {
            Phones = new List<PhoneData>();
        }

        public Image DravaZoLogo
        {
            get { return _dravaZoLogo; }
            private set { _dravaZoLogo = value; }
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Image ProfilePic { get; set; }

        public string FullName
        {
            // Null names format as empty, so with neither name set the result is a single space.
            get { return string.Format("{0} {1}", FirstName, LastName); }
        }

        public List<PhoneData> Phones { get; set; }

        public void AddPhone(string type, string number)
        {
            // The check runs on the digits-only form, but the raw string, separators and all, is
            // what gets stored.
            if (!number.RemoveNonNumericCharacters().IntegerNumber()) return;
            Phones.Add(new PhoneData {Description = type, PhoneNumberRaw = number});
        }

        /// <summary>
        /// Every endpoint type that reaches the lookup in FromLyncContact must be a key here, or
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<ContactEndpointType, string> _lyncNameMappings = new Dictionary<ContactEndpointType, string>()
        {
            {ContactEndpointType.HomePhone, "Home"},
            {ContactEndpointType.Invalid, "Invalid"},
            {ContactEndpointType.Lync, "Lync"},
            {ContactEndpointType.MobilePhone, "Mobile"},
            {ContactEndpointType.OtherPhone, "Other"},
            {ContactEndpointType.VoiceMail, "Voicemail"},
            {ContactEndpointType.WorkPhone, "Work"},
        };  

        public static CalleeInfo FromLyncContact(Contact foundContact)
        {
            var calleeInfo = new CalleeInfo
            {
                FirstName = foundContact.GetContactInformation(ContactInformationType.FirstName).ToString(),
                LastName = foundContact.GetContactInformation(ContactInformationType.LastName).ToString()
            };
            AddLyncProfilePicture(foundContact, calleeInfo);


            // The endpoint information is cast to List<object>, and any other runtime type makes
            // this cast throw.
            foreach (ContactEndpoint contactEndpoint in (List<object>)foundContact.GetContactInformation(ContactInformationType.ContactEndpoints))
            {
                if (contactEndpoint.Type == ContactEndpointType.Lync) continue; //ignore lync endpoint types
                if (contactEndpoint.Type == ContactEndpointType.Invalid) continue; //ignore invalid endpoint types

                Logger.LogInfo("lync contact raw number: " + contactEndpoint.DisplayName);
                // DisplayName serves as the number, and AddPhone may still drop it.
                calleeInfo.AddPhone(_lyncNameMappings[contactEndpoint.Type], contactEndpoint.DisplayName);
            }
            return calleeInfo;
        }

        private static void AddLyncProfilePicture(Contact contact, CalleeInfo calleeInfo)
        {
            // Any exception, for example from a contact without a photo, is logged and leaves
            // ProfilePic null, so building the callee still succeeds.
            try 
            {
                Logger.LogInfo("Adding lync profile pic.");
                System.IO.Stream stream = contact.GetContactInformation(ContactInformationType.Photo) as System.IO.Stream;
                // The photo is copied, because an image read from a stream needs that stream open
                // for as long as the image is used.
                using (stream)
                using (Image photo = Image.FromStream(stream))
                    calleeInfo.ProfilePic = new Bitmap(photo);
            } 
            catch(System.Exception ex)
            {
                Logger.LogError(ex);
            }
        }
    }
}
