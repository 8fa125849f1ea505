/*
 * Sends usage events to Google Analytics over its Measurement Protocol, using HTTP POST form data.
 * The static constructor first fixes the client ID, the build version and the choice of tracking
 * ID, and every hit reads those values. TrackEventAsync, TrackEvent and TrackSynced all go through
 * Track. Track builds the parameter dictionary from GetBaseValues plus the event and
 * custom-dimension fields, then calls SendRequestToGA to post it. Track catches and logs every
 * failure, so tracking never throws into the calling code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.RegistryOperations;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net;
using System.Web;
using System.Management;
using Common.Models;
using System.Threading;

namespace Common.GA
{
    public static class GoogleAnalytics
    {
        /// <summary>
        /// Track sends the member name through ToString() as the "t" parameter. The @ lets the
        /// keyword event be used as a member name, and it still prints as "event".
        /// </summary>
        private enum HitType
        {
            @event,
            pageview,
            exception
        }
        private readonly static string GoogleURL = "https://www.google-analytics.com/collect";
        private readonly static string GoogleVersion = "1";
        /// <summary>
        /// The getter runs on every read, so each hit uses whatever value the static constructor
        /// left in _useTestGA.
        /// </summary>
        private static string GoogleTrackingID {get{
            return _useTestGA ? "UA-XXXXXXXX-2" : "UA-XXXXXXXX-1";
        }}
        private readonly static string GoogleClientID;
        public static string OfficeVersion { get; set; }

        private readonly static Version _assemblyVersion;
        private readonly static string _versionNumber;
        private readonly static bool _useTestGA = false;
        static GoogleAnalytics()
        {
            GoogleClientID = Common.Tools.GetGAClientID();
            Logger.LogInfo("Google client id: " + GoogleClientID);
            try
            {
                _assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                _versionNumber = _assemblyVersion.Major + "." + _assemblyVersion.Minor + "." + _assemblyVersion.Build;
                _useTestGA = Common.RegistryOperations.RegistryUtils.UseTestGA();
            }
            catch(Exception exc)
            {
                MessageBox.Show(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Tracks a GA event on a background thread.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="action"></param>
        /// <param name="vodUserInfo"></param>
        public static void TrackEventAsync(Enums.EventCategory category, Enums.EventAction action, VODUserInfo vodUserInfo, Guid? requestID = null, string meetingID = "",string label = "" , int ? value = null)
        {
            // Each call starts its own dedicated thread, so the caller never waits on the HTTP
            // request, which can take up to 5 seconds. Track catches every exception inside the
            // thread.
            Thread t = new Thread(() => 
                Track(HitType.@event, category, action, requestID, vodUserInfo?.PbxName, vodUserInfo?.PbxExtension, meetingID, label, value));
            t.Start();
        }

        /// <summary>
        /// Runs on the caller's thread and blocks until the request finishes or times out.
        /// </summary>
        public static void TrackEvent(Enums.EventCategory category, Enums.EventAction action, VODUserInfo vodUserInfo, Guid? requestID = null, string meetingID = "",string label = "" , int ? value = null)
        {
            TrackSynced(HitType.@event, category, action, requestID, vodUserInfo?.PbxName, vodUserInfo?.PbxExtension, meetingID, label, value);
        }

        private static void TrackSynced(HitType type, Enums.EventCategory category, Enums.EventAction action, Guid? requestID, string pbxName, string pbxExt,string meetingID, string label, int ? value = null)
        {
            Track(type, category, action, requestID, pbxName, pbxExt, meetingID, label, value);
        }

        /// <summary>
        /// Tracks a GA event.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="action"></param>
        /// <param name="pbxName"></param>
        /// <param name="pbxExt"></param>
        /// <param name="label"></param>
        /// <param name="value"></param>
        private static void Track(HitType type, Enums.EventCategory category, Enums.EventAction action, Guid? requestID, string pbxName, string pbxExt,string meetingID, string label, int ? value)
        {
            try
            {
                // Enum names are split into words. For example, a category named ButtonClick is
                // sent as "Button click".
                string catString = category.ToString().ToWords();
                string actString = action.ToString().ToWords();

                // GetBaseValues already holds v, tid and cid. Adding one of those keys again would
                // make Dictionary.Add throw, and that exception would only be logged.
                var queryStrings = GetBaseValues();
                queryStrings.Add("t", type.ToString());
                queryStrings.Add("ec", catString);
                queryStrings.Add("ea", actString);          // Action is mandatory in Events   - https://developers.google.com/analytics/devguides/collection/protocol/v1/devguide#event

                if (!String.IsNullOrEmpty(label)) queryStrings.Add("el", label);
                if (value != null) queryStrings.Add("ev", value.ToString());

                // Custom dimensions: cd1 is the build version, cd2 the PBX name, cd3 the
                // extension, cd4 the meeting ID, cd5 the name and extension together, cd7 the
                // Office version and cd8 the request ID. Empty values are left out, except cd1.
                queryStrings.Add("cd1", _versionNumber);
                if (!String.IsNullOrEmpty(pbxName)) queryStrings.Add("cd2", pbxName);
                if (!String.IsNullOrEmpty(pbxExt)) queryStrings.Add("cd3", pbxExt);
                
                if (!String.IsNullOrEmpty(meetingID)) queryStrings.Add("cd4", meetingID);
                // cd5 is added only when both parts are present. For example, "pbx1" and "101"
                // give "pbx1.101".
                if (!String.IsNullOrEmpty(pbxName) && !String.IsNullOrEmpty(pbxExt)) queryStrings.Add("cd5", pbxName + "." + pbxExt);

                if (!String.IsNullOrEmpty(OfficeVersion)) queryStrings.Add("cd7", OfficeVersion);

                // StripGUID turns the GUID into 32 lowercase hex digits with no dashes.
                if (requestID != null) queryStrings.Add("cd8", Tools.StripGUID(requestID.Value));

                SendRequestToGA(queryStrings);
            }
            catch (Exception exc)
            {
                Logger.LogError(exc);
            }
        }

        /// <summary>
        /// Returns a new dictionary on each call, so Track can add its own keys without touching
        /// shared state.
        /// </summary>
        private static Dictionary<string, string> GetBaseValues()
        {
            return new Dictionary<string, string>() 
            {
                { "v", GoogleVersion },             
                { "tid", GoogleTrackingID },        
                { "cid", GoogleClientID}            
            };
        }

        /// <summary>
        /// Sends a POST request including <paramref name="queryStrings"/> to the Google Analytics endpoint.
        /// </summary>
        /// <param name="queryStrings"></param>
        private static void SendRequestToGA(Dictionary<string, string> queryStrings)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GoogleURL);
            request.Method = "POST";
            // vs gets unescaped URI: ec=Button%20Click, while google expects ec=Button Click
            string message = queryStrings.Aggregate("", (data, next) => string.Format("{0}&{1}={2}", data, next.Key, HttpUtility.UrlEncode(next.Value))).TrimEnd('&');
            // ContentLength has to be set before GetRequestStream is called. It counts UTF-8
            // bytes, which matches what StreamWriter writes by default: UTF-8 with no byte-order
            // mark.
            request.ContentLength = Encoding.UTF8.GetByteCount(message);
            request.KeepAlive = false;
            request.Timeout = 5000;
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(message);
            }
            // GetResponse throws a WebException for error status codes, and Track's catch handles
            // it. This check only catches success codes other than 200.
            var response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                Logger.LogError(new Exception(response.StatusCode + " Google Analytics tracking did not return OK 200"));
            }
            response.Close();
        }
    }
}
