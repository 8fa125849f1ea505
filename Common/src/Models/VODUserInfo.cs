/*
 * User and session data deserialized from JSON by Newtonsoft.Json. Each JsonProperty maps a
 * camelCase key onto a property whose name may differ, such as pbxId onto PbxName and loggedIn
 * onto IsUserLoggedIn. FeedbackMetadata copies the name, email, account, PBX and extension fields
 * from it.
 */
using Common.Enums;
using Newtonsoft.Json;

namespace Common.Models
{
    public class VODUserInfo
    {
        [JsonProperty(PropertyName = "customerId")]
        public string CustomerId { get; set; }

        /// <summary>
        /// Typed as string, unlike the bool flags that follow.
        /// </summary>
        [JsonProperty(PropertyName = "isSmpOnly")]
        public string IsSmpOnly { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "allowMeeting")]
        public bool AllowMeeting { get; set; }

        [JsonProperty(PropertyName = "loggedIn")]
        public bool IsUserLoggedIn { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "sessionId")]
        public string SessionID { get; set; }

        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "phone")]
        public string PhoneNo { get; set; }

        [JsonProperty(PropertyName = "accountId")]
        public string AccountID { get; set; }

        [JsonProperty(PropertyName = "vmAccountId")]
        public string VMAccountID { get; set; }

        /// <summary>
        /// FeedbackMetadata sends this as pbxId and also joins it with PbxExtension to form userId
        /// as name.extension.
        /// </summary>
        [JsonProperty(PropertyName = "pbxId")]
        public string PbxName { get; set; }

        [JsonProperty(PropertyName = "extension")]
        public string PbxExtension { get; set; }

        [JsonProperty(PropertyName = "accessToken")]
        public string AccessToken { get; set; }
    }
}
