using System;
using System.Net;
using System.Windows.Forms;
using Common;
using Common.Enums;
using Common.Helpers;
using Common.Models;

namespace VODInterface
{
    /// <summary>
    /// Client of the softphone's local API, at the address in the VODApiURL setting: the signed-in
    /// user, the current calls, and dialing.
    /// </summary>
    public static class VODActionsManager
    {
        private static string ApiURL
        {
            get { return Common.Properties.Settings.Default.VODApiURL; }
        }

        /// <summary>
        /// Fills info with the softphone's signed-in user; leaves it null, and logs why, when there
        /// is none.
        /// </summary>
        public static void Authenticate(ref VODUserInfo info, bool showError)
        {
            info = GetLoggedUserInfo<VODUserInfo>(showError, reason => Logger.LogWarning("Authenticate: " + reason));
        }

        /// <summary>
        /// The signed-in user; when the softphone can't be reached or nobody is signed in, onError
        /// gets the reason, it is also shown in a message box when showError is set, and
        /// default(T) is returned.
        /// </summary>
        public static T GetLoggedUserInfo<T>(bool showError, Action<string> onError)
        {
            return Get<T>("user", showError, onError);
        }

        /// <summary>
        /// The current calls, {"calls":[…]}; on failure onError gets the reason and default(T) is
        /// returned.
        /// </summary>
        public static T GetCallStatus<T>(Action<string> onError)
        {
            return Get<T>("calls", false, onError);
        }

        /// <summary>
        /// Asks the softphone to dial the number; a failure is logged.
        /// </summary>
        public static void Call(string number)
        {
            try
            {
                Logger.LogInfo("Dialing " + number);
                WebRequestHelper.Send<object>(ApiURL + "call?number=" + Tools.EncodeURL(number), WebRequestMethod.POST, DeserializerType.Undefined);
            }
            catch (Exception exc)
            {
                Logger.LogError(exc);
            }
        }

        private static T Get<T>(string path, bool showError, Action<string> onError)
        {
            try
            {
                return WebRequestHelper.Send<T>(ApiURL + path, WebRequestMethod.GET, DeserializerType.Json);
            }
            catch (Exception exc)
            {
                // The softphone answers 401 when nobody is signed in; anything else means it
                // could not be reached.
                var response = (exc as WebException)?.Response as HttpWebResponse;
                string reason = Tools.GetValidityStateVerbose(response?.StatusCode == HttpStatusCode.Unauthorized ? VODValidityState.UnableToLogin : VODValidityState.UnableToStart);
                Logger.LogWarning(reason + " " + exc.Message);
                if (showError)
                    MessageBox.Show(reason);
                onError?.Invoke(reason);
                return default(T);
            }
        }
    }
}
