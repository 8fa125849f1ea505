using Common.Models;
using Common.RegistryOperations;
using HtmlAgilityPack;
using Microsoft.Win32;
using Newtonsoft.Json;
using PhoneNumbers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Common.Enums;
using Common.GA;

namespace Common
{
    public static class Tools
    {
        /// <summary>
        /// Only the country_code field of the geo-IP JSON reply is read. Any other fields are
        /// ignored.
        /// </summary>
        private class GeoIPResponse
        {
            public string country_code { get; set; }
        }
        /// <summary>
        /// Matches an optional '+' followed by at least seven digits or separators, where
        /// separators are '/', ':', '.', '-', space, "(digits)" or "[digits]". A match can
        /// therefore include leading or trailing spaces.
        /// </summary>
        private const string regexPattern = @"\+?((\d|(\/|:|\.|-| |\(\d+\)|\[\d+\]))){7,}";
        private static Regex regex = new Regex(regexPattern, RegexOptions.Compiled);
        /// <summary>
        /// {0} takes the E.164 number for the link target and {1} the original matched text as the
        /// visible link text. Its id is what NavigateDOMRecursively checks to avoid wrapping a
        /// number twice.
        /// </summary>
        private const string votelHTMLInjectorTemplate = "<a id='votel8x8' href='votel://{0}' target='_blank'>{1}</a>";

        public const string DATETIME_FORMAT = "ddd M/d/yyyy h:mm tt";

#region Strings

        /// <summary>
        /// The lookup runs during type initialization, so the first use of Tools can wait up to the
        /// 2-second request timeout. The looked-up region is tried first, then the fixed fallbacks.
        /// A region can appear twice, which only repeats a parse attempt.
        /// </summary>
        private static string[] _countryCodes = new string[] { GetCountryCodeFromIP(), "US", "CA", "GB", "AU" };

        /// <summary>
        /// Tries to make a request to obtain the caller public ip and outputs coresponding country iso 2 code.
        /// Uses the free service freegeoip.net.
        /// </summary>
        private static string GetCountryCodeFromIP()
        {
            // Any failure, such as a timeout, a network error or bad JSON, falls into the catch
            // and yields "US".
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://freegeoip.net/json/");
            request.Method = "GET";
            request.KeepAlive = false;
            request.Timeout = 2000;
            try
            {
                var response = GetResponseBodyAsString((HttpWebResponse)request.GetResponse());
                var geoResponse = JsonConvert.DeserializeObject<GeoIPResponse>(response);
                return geoResponse.country_code;
            }
            catch
            {
                return "US";
            }
        }

        private static string GetResponseBodyAsString(HttpWebResponse response)
        {
            string resp = string.Empty;
            using (Stream stream = response.GetResponseStream())
            {
                // Reads the whole body as UTF-8 regardless of the charset the response declares.
                resp = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
            return resp;
        }
#endregion

        /// <summary>
        /// Checks if the provided string is an integer number
        /// </summary>
        /// <param name="p_string">string to apply the check on</param>
        /// <retruns>bool - true if the provided string is an integer number</retruns>
        public static bool IntegerNumber(this string p_string)
        {
            // Null or empty input returns false before the regex runs.
            if (p_string == null || p_string.Length == 0)
            {
                return false;
            }
            string xPattern = @"^\d+$";
            // In .NET, \d also matches non-ASCII Unicode digits.
            return Regex.IsMatch(p_string, xPattern);
        }

        /// <summary>
        /// Removes all non numeric chars from a phone number
        /// </summary>
        /// <param name="sFormatPhoneNo">phone number to format</param>
        /// <returns>the formatted phone number as a string</returns>
        public static string RemoveNonNumericCharacters(this string sFormatPhoneNo)
        {
            // Null, and strings that are already all digits, come back unchanged. Anything else
            // keeps only its digit characters. For example, "(555) 123-4567" becomes "5551234567",
            // and "" becomes "".
            if ((sFormatPhoneNo != null) && (!IntegerNumber(sFormatPhoneNo)))
            {
                string sNumbers = "";
                for (int i = 0; i < sFormatPhoneNo.Length; i++)
                {
                    string sPhoneChar = sFormatPhoneNo[i].ToString();
                    if (IntegerNumber(sPhoneChar))
                    {
                        sNumbers += sPhoneChar;
                    }
                }
                return sNumbers;
            }
            else
            {
                return sFormatPhoneNo;
            }
        }

        public static string GetValidityStateVerbose(VODValidityState vodState)
        {
            string errorMessage = string.Empty;
            // Each listed state maps to its resource text. Any other value gets the available
            // text.
            switch (vodState)
            {
                case VODValidityState.NotInstalled:
                    errorMessage = TextResources.CommonProjectTexts.VODNotInstalled;
                        break;
                case VODValidityState.UnableToStart:
                    errorMessage = TextResources.CommonProjectTexts.VODUnableToStart;
                    break;
                case VODValidityState.UnableToLogin:
                    errorMessage = TextResources.CommonProjectTexts.VODLoginFailed;
                    break;
                default:
                    errorMessage = TextResources.CommonProjectTexts.VODAvailable;
                    break;
            }

            return errorMessage;
        }

        public static string FormatPhone(this string phoneNo)
        {
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();
            try
            {
                // Numbers written as "(555) 123-4567" or "555-123-4567" get the country code 1 in
                // front, so the parse below sees "+1(555) 123-4567".
                if (regexUS10DigitsPhoneNumber.IsMatch(phoneNo))
                {
                    phoneNo = "1" + phoneNo;
                }

                // A leading "00" international prefix is removed, so "0044..." is parsed as
                // "+44...".
                if (phoneNo.StartsWith("00"))
                {
                    phoneNo = phoneNo.Substring(2, phoneNo.Length - 2);
                }

                // The number is always given a "+" with no default region, so libphonenumber must
                // find the country code in the digits themselves.
                var number = phoneNumberUtil.Parse("+" + phoneNo, "");
                return phoneNumberUtil.Format(number, PhoneNumberFormat.INTERNATIONAL);
            }
            catch (NumberParseException exc)
            {
                Common.Logger.LogError(exc);
                // Return the international prefix "+" followed by the first digit as country code, followed by 3 digits,
                // followed by the rest of the number.
                // the format should always be "+' Country Code' ' Area Prefix' ' Local Number' "
                // A number too short for that is returned as it is.
                if (phoneNo.Length < 4)
                    return phoneNo;
                // Fallback split: one digit as the country code, the next three as the area code,
                // and the rest. For example, "12345678" becomes "+1 234 5678".
                return String.Format("+{0} {1} {2}", phoneNo.Substring(0, 1), phoneNo.Substring(1, 3), phoneNo.Substring(4, phoneNo.Length - 4));
            }
        }

        /// <summary>
        /// Matches just the 10 digits number without any invalid characters.
        /// For reformatting purposes.
        /// </summary>
        public static readonly Regex regexUS10DigitsPhoneNumber = new Regex(@"^(\([0-9]{3}\)|[0-9]{3}[ ]*-)[ ]*[0-9]{3}[ ]*-[ ]*[0-9]{4}$");

        public static string EncodeURL(string url)
        {
            return HttpUtility.UrlEncode(url);
        }
        #region "zaltatro Virtual Office Integration Utils"
        private const string VODPath = @"zaltatro Virtual Office\zaltatro - Virtual Office";
        private const string VODDisplayName = "zaltatro - Virtual Office";
        public static readonly Version VODInvalidSystemVersion = new Version(100, 0, 1,9876);
        /// <summary>
        /// Scans every subkey of the given uninstall key for a DisplayName exactly equal to
        /// VODDisplayName. If a subkey throws, for example because DisplayVersion is missing or is
        /// not a valid version string, the error is printed and the scan moves on.
        /// </summary>
        private static bool IsVODInstalled(RegistryKey hive,string key, out Version vodVersion)
        {
            using (RegistryKey registryKey = hive.OpenSubKey(key))
            {
                if (registryKey == null)
                {
                    Console.WriteLine($"Key not found: {hive.Name} - {key}");
                    vodVersion = null;
                    return false;
                }

                foreach (string subkeyName in registryKey.GetSubKeyNames())
                {
                    using (RegistryKey subkey = registryKey.OpenSubKey(subkeyName))
                    {
                        try
                        {
                            string name = (string)subkey.GetValue("DisplayName");
                            // This only prints near-matches for diagnosis. Only the exact name
                            // test below decides the result.
                            if (name != null && name.Contains("zaltatro"))
                            {
                                Console.WriteLine("Name: " + name);
                            }
                            if (name != null && VODDisplayName == name)
                            {
                                Console.WriteLine($"Found: {name}");

                                string version = (string)subkey.GetValue("DisplayVersion");
                                // the display version may carry a build suffix, e.g. "5.0.0-11146"
                                version = version.Split('-')[0];
                                Console.WriteLine("Version: " + version);
                                // new Version needs two to four numeric parts. Anything else
                                // throws and is handled by the catch below.
                                vodVersion = new Version(version);
                                return true;
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine($"Error: {e.Message}");
                        }
                    }
                }
            }
            vodVersion = null;
            return false;
        }

        public static bool IsVODInstalled(out Version vodVersion)
        {
            // These are the 64-bit and 32-bit views of the uninstall list. Each path is checked in
            // HKLM and then in HKCU, and the first hit wins.
            var keys = new string[] {@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
                                     @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"};

            // Checking both HKLM and HKCU
            foreach (string key in keys)
            {
                if (IsVODInstalled(Registry.LocalMachine, key, out vodVersion))
                {
                    return true;
                }
                if (IsVODInstalled(Registry.CurrentUser, key, out vodVersion))
                {
                    return true;
                }
            }
            // env and principals for debug / log analysis purposes
            var ntPrincipalName = WindowsIdentity.GetCurrent()?.Name ?? "???";
            var environmentUserName = Environment.UserName;

            // Doesn't work on SYSTEM context
            if (environmentUserName != "SYSTEM")
            {
                Console.WriteLine("Tools - VOD Not found!");
                vodVersion = null;
                return false;
            }

            Console.WriteLine($"Tools - Sys - VOD Not found! (Env User: {environmentUserName}, Principal User: {ntPrincipalName})");
            StackTrace stackTrace = new StackTrace();           // get call stack
            try
            {
                // Frame 1 is the immediate caller of this method, logged to show who asked while
                // running as SYSTEM.
                Console.WriteLine($"Tools - IsVODInstalled Caller (System User): {stackTrace.GetFrame(1).GetMethod().Name}");
            }
            catch(Exception exc)
            {
                Console.WriteLine($"Tools - IsVODInstalled Stack Trace Error - {exc.Message}");
            }

            // Under SYSTEM a miss still reports installed, with VODInvalidSystemVersion as the
            // version. Callers can compare against that field to spot this case.
            vodVersion = Tools.VODInvalidSystemVersion;
            return true;
        }

        public static bool IsVODInstalled()
        {
            Version vodVersion = null;
            return IsVODInstalled(out vodVersion);
        }

        public static bool InstallVOD()
        {
            return false;
        }
        public static bool IsVODRunning()
        {
            // Looks up processes by the display name, so it matches only an executable with
            // exactly that name.
            Process[] processes = Process.GetProcessesByName(VODDisplayName);
            return processes != null && processes.Length > 0;
        }
        #endregion

        #region "Extensions"
        /// <summary>
        /// Inserts whitespace in a string before each capital letter. Transforms MyString in My string.
        /// </summary>
        /// <param name="CamelCase">The string to format.</param>
        /// <returns>en-us friendly string.</returns>
        public static string ToWords(this string CamelCase)
        {
            // Null or empty input returns an empty string.
            if (string.IsNullOrEmpty(CamelCase))
                return string.Empty;
            string output = CamelCase[0].ToString().ToUpper();
            for (int i = 1; i < CamelCase.Length; i++)
            {
                string currentLetter = CamelCase[i].ToString();
                // Any character equal to its own uppercase form starts a new word in lowercase.
                // That includes digits and symbols, so "Error404" becomes "Error 4 0 4", while
                // "ButtonClick" becomes "Button click".
                if (currentLetter != currentLetter.ToUpper())
                    output += currentLetter;
                else
                    output = output + " " + currentLetter.ToLower();
            }
            return output;
        }

        public static string GetOSFriendlyName()
        {
            string result = string.Empty;
            try
            {
                // Reads the Caption of the first Win32_OperatingSystem instance through WMI.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                using (ManagementObjectCollection operatingSystems = searcher.Get())
                foreach (ManagementObject os in operatingSystems)
                {
                    result = os["Caption"].ToString();
                    break;
                }
            }
            catch (Exception exc)
            {
                // Passes null user info, which TrackEventAsync handles with null-conditional
                // access. On failure the result stays empty.
                Common.Logger.LogErrorWithGATracking(exc, Common.Enums.EventAction.GenericError, null);
            };
            return result.Trim();
        }
        #endregion

        private static void NavigateDOMRecursively(HtmlNode node)
        {
            // Only text nodes under an allowed tag are rewritten. The id check skips text inside
            // an anchor this code already injected, so running it again does not nest links.
            if (node.NodeType == HtmlNodeType.Text && Models.ALLOWED_TAGS.Contains(node.ParentNode.Name) && node.ParentNode.Id != "votel8x8")
            {
                List<ValidatedMatch> validatedMatches;
                string output = ParseText(node.InnerHtml, out validatedMatches);
                node.InnerHtml = output;
            }
            else if (node.HasChildNodes)
            {
                foreach (HtmlNode childNode in node.ChildNodes)
                {
                    NavigateDOMRecursively(childNode);
                }
            }
        }
        
        /// <summary>
        /// Matches that pass both isPhoneValid and TryFormatPhoneNumber are replaced with anchors,
        /// and the text between them is copied as it is. Rejected matches stay as plain text,
        /// because lastIndex does not move past them. Empty or null input comes back unchanged with
        /// an empty match list.
        /// </summary>
        public static string ParseText(string text, out List<ValidatedMatch> validatedMatches)
        {
            validatedMatches = new List<ValidatedMatch>();
            if (string.IsNullOrEmpty(text))
                return text;
            MatchCollection mc = regex.Matches(text);
            string output = string.Empty;
            if (mc != null && mc.Count > 0)
            {
                int lastIndex = 0;
                foreach (Match m in mc)
                {
                    string formattedPhoneNo;
                    if (isPhoneValid(m.Value) && TryFormatPhoneNumber(m.Value,out formattedPhoneNo))
                    {
                        validatedMatches.Add(new ValidatedMatch(m.Value,formattedPhoneNo,m.Index,m.Length));
                        output += text.Substring(lastIndex, m.Index - lastIndex);
                        output += String.Format(votelHTMLInjectorTemplate, formattedPhoneNo, m.Value);
                        lastIndex = m.Index + m.Length;
                    }
                }
                // Copies whatever follows the last accepted match. With no accepted matches, this
                // copies the whole text.
                output += text.Substring(lastIndex, text.Length - lastIndex);
            }
            else
                output = text;
            return output;
        }

        /// <summary>
        /// Tries each region in _countryCodes in order and returns the E.164 form from the first
        /// region that yields a valid number. Parse errors are swallowed, so the next region is
        /// tried. If nothing is valid, it returns false, and formattedPhoneNo holds the last
        /// formatted attempt or an empty string.
        /// </summary>
        private static bool TryFormatPhoneNumber(string phoneNo, out string formattedPhoneNo)
        {
            PhoneNumberUtil phoneNumberUtil = PhoneNumberUtil.GetInstance();
            formattedPhoneNo = String.Empty; 
            foreach(string regionCode in _countryCodes)
            {
                try
                {
                    PhoneNumber phoneNumber = phoneNumberUtil.ParseAndKeepRawInput(phoneNo, regionCode);
                    formattedPhoneNo = phoneNumberUtil.Format(phoneNumber, PhoneNumberFormat.E164);
                    // E164 numbers do not contain formatting characters.
                    if (!String.IsNullOrEmpty(formattedPhoneNo) && phoneNumberUtil.IsValidNumber(phoneNumber))
                        return true;
                }
                catch
                {
                    
                }
            }
            return false;
        }

        private static bool isPhoneValid(string s)
        {
            if (isIPAddress(s))
                return false;
            DateTime dateTime;
            if (DateTime.TryParse(s, out dateTime))
                return false;
            return true;
        }

        private static bool isIPAddress(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;
            string[] splitAddress = s.Split('.');
            if (splitAddress.Length != 4)
                return false;
            foreach (string component in splitAddress)
            {
                int compValue;
                if (!int.TryParse(component, out compValue))
                    return false;
                if (compValue < 0 || compValue > 256)
                    return false;
            }
            return true;
        }

        public static string GetGAClientID()
        {
            try
            {
                // The first run stores a new GUID in user-scoped settings, so later runs send the
                // same client ID.
                if (string.IsNullOrEmpty(Common.Properties.Settings.Default.GAClientID))
                {
                      Common.Properties.Settings.Default.GAClientID = Guid.NewGuid().ToString();
                      Common.Properties.Settings.Default.Save();
                }
                return Common.Properties.Settings.Default.GAClientID;
            }
            catch(Exception exc)
            {
                Logger.LogError(exc);
                // If settings fail, each call returns a new GUID, so the ID does not persist.
                return Guid.NewGuid().ToString();
            }
        }

        public static string StripGUID(this Guid guid)
        {
            // For example, a GUID in its usual dashed form comes back as its 32 hex digits in
            // lowercase.
            return guid.ToString().ToLower().Replace("-", "");
        }
    }
}
