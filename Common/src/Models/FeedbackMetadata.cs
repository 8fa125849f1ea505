/*
 * Builds a feedback report and sends it as a multipart/form-data POST. The constructor copies
 * identity fields out of a VODUserInfo and fixes the zip file name. SendFeedback then stores the
 * feedback type, description and meeting id, and asks GetMetadataPairs for one text part per
 * non-empty field. It appends the output of GetZipMetadata, which zips the log file and wraps it
 * as the file part. Both pieces share one boundary and form a valid body only when joined in that
 * order, and failures are logged with tracking and returned as false.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Text;
using Common.Enums;
using System.Reflection;
using Ionic.Zip;

namespace Common.Models
{
    public class FeedbackMetadata
    {
        /// <summary>
        /// Parts are separated by "--" plus this value, which gives six dashes before log_boundary.
        /// The hardcoded "------log_boundary" literals below must stay in step with it.
        /// </summary>
        public const string BOUNDARY = "----log_boundary";
        public static string FeedbackURI { get { return Properties.Settings.Default.FeedbackURI; } }
        /// <summary>
        /// 300 × 1024 characters, the tail size that GetLogContent keeps.
        /// </summary>
        private const int MaxLogSize = 307200;

        /// <summary>
        /// Empty means the logger's current log file; otherwise this is a name under
        /// Logger.AppDataPath.
        /// </summary>
        private string _logFileName;
        private VODUserInfo _vodUserInfo;

        public string application { get;set;}
        public string accountId { get;set;}
        public string pbxId { get;set;}
        public string emailId { get;set;}
        public string fullName { get;set;}
        public string extension { get;set;}
        public string userId { get;set;}
        public FeedbackType id { get;set;}
        public string description { get;set;}
        public string meetingId { get;set;}
        public readonly string appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public readonly string deviceOSVersion = Tools.GetOSFriendlyName();
        /// <summary>
        /// Set once in the constructor and used both as a form field and as the filename of the
        /// attached zip.
        /// </summary>
        public readonly string fileName;
        
        public FeedbackMetadata(VODUserInfo vodUserInfo, string applicationName, string logFileName = "")
        {
            // With null user info every field stays unset, and GetMetadataPairs then skips them
            // because empty values produce no part.
            if (vodUserInfo == null)
                return;
            _vodUserInfo = vodUserInfo;
            application = applicationName;
            _logFileName = logFileName;
            // Built from the local time at construction, not at the time of sending.
            fileName = string.Format("{0}_debug_{1}.zip", application, DateTime.Now.ToString("dd.MM.yyyy_hh.mm.ss"));
            var userName = string.Format("{0} {1}", vodUserInfo.FirstName, vodUserInfo.LastName);
            // Joins PBX name and extension with a dot, so "abc" and "1001" give "abc.1001", which
            // is stored as userId.
            var myEmployeeID = string.Format("{0}.{1}", vodUserInfo.PbxName, vodUserInfo.PbxExtension);

            accountId = vodUserInfo.AccountID;
            emailId = vodUserInfo.Email;
            pbxId = vodUserInfo.PbxName;
            extension = vodUserInfo.PbxExtension;
            userId = myEmployeeID;
            fullName = userName;
        }

        /// <summary>
        /// Fields are emitted in this fixed order. The trailing delimiter opens the file part whose
        /// headers come from GetZipMetadata, so the result is only complete when that output
        /// follows it.
        /// </summary>
        public string GetMetadataPairs()
        {
            //append all properties at once 
            string appendMetaDataParams = GetMetadataPair("accountId", accountId) +
                                        GetMetadataPair("application", application) +
                                        GetMetadataPair("appVersion", appVersion) +
                                        GetMetadataPair("pbxId", pbxId) +
                                        GetMetadataPair("emailId", emailId) +
                                        GetMetadataPair("fileName", fileName) +
                                        GetMetadataPair("fullName", fullName) +
                                        GetMetadataPair("deviceOSVersion", deviceOSVersion) +
                                        GetMetadataPair("extension", extension) +
                                        GetMetadataPair("userId", userId) +
                                        GetMetadataPair("id", id.ToString()) +
                                        GetMetadataPair("description", description) +
                                        GetMetadataPair("meetingId", meetingId) +
                                        "------log_boundary\r\n";
            return appendMetaDataParams;
        }

        private string GetMetadataPair(string name, string value)
        {
            // Null or empty values yield no part at all. For name "id" and value "bug", the result
            // is the delimiter line, a Content-Disposition line naming id, a blank line, then bug,
            // each ending in CRLF.
            if (String.IsNullOrEmpty(value))
                return string.Empty;
            string metaDataParam = String.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n",
                                                 BOUNDARY, name, value);
            return metaDataParam;
        }

        private byte[] GetZipMetadata()
        {
            // Supplies only the file part's headers, because its opening delimiter was already
            // written by GetMetadataPairs.
            var fileNameByteArray = Encoding.UTF8.GetBytes("Content-Disposition: form-data; name=\"Filedata\"; filename=\"" +
                                                           fileName + "\"\r\n");
            var octetString = Encoding.UTF8.GetBytes("Content-Type: application/octet-stream\r\n\r\n");
            var dataEnd = Encoding.UTF8.GetBytes("\r\n");
            // The closing delimiter is the shared boundary with "--" on both sides, and it ends
            // the whole body.
            var boundaryStringEnd = Encoding.UTF8.GetBytes("------log_boundary--");

            var logContentBytes = GetLogZipped();
            return fileNameByteArray.Concat(octetString).Concat(logContentBytes).Concat(dataEnd).Concat(boundaryStringEnd).ToArray();
        }

        private byte[] GetLogZipped()
        {
            var logFilePathAndName = String.IsNullOrEmpty(_logFileName) ? Logger.LogFilePathAndName : Path.Combine(Logger.AppDataPath, _logFileName);
            if (!string.IsNullOrEmpty(logFilePathAndName))
            {
                using (var zip = new ZipFile())
                {
                    // The empty directory argument puts the log at the root of the archive instead
                    // of under its folder path.
                    zip.AddFile(logFilePathAndName, "");
                    // The archive is written next to the log as <log>.zip and then read back whole
                    // into memory.
                    zip.Save(logFilePathAndName + ".zip");
                }
                return File.ReadAllBytes(logFilePathAndName + ".zip");
            }
            // Without a log path, the file part is still sent, just with no content.
            return new byte[] { };
        }

        //if log file is very big, we only take last MaxLogSize chars from it
        private string GetLogContent()
        {
            var existingTraceFilePathAndName = String.IsNullOrEmpty(_logFileName) ? Logger.LogFilePathAndName : Path.Combine(Logger.AppDataPath, _logFileName);
            string metaDataParam = String.Empty;
            if (!string.IsNullOrEmpty(existingTraceFilePathAndName))
            {
                // Reads through a temporary .tmp copy that is deleted right after; File.Copy
                // throws if a file with that .tmp name already exists.
                File.Copy(existingTraceFilePathAndName, existingTraceFilePathAndName + ".tmp");
                string logContent = File.ReadAllText(existingTraceFilePathAndName + ".tmp");
                File.Delete(existingTraceFilePathAndName + ".tmp");
                if (logContent.Length > MaxLogSize)
                {
                    // For example, 400000 characters keeps those from index 92800 onward, which is
                    // the last 307200.
                    logContent = logContent.Substring(logContent.Length - MaxLogSize);
                }
                metaDataParam += logContent; // add content of log file 
            }
            return metaDataParam;
        }

        public bool SendFeedback(FeedbackType feedbackType, string descript, string meetId)
        {
            // Stored on the instance before the body is built, because GetMetadataPairs reads
            // these fields.
            id = feedbackType;
            description = descript;
            meetingId = meetId;
            HttpWebRequest request = null;
            try
            {
                var requestID = Tools.StripGUID(Guid.NewGuid());
                //get Request ID - GUID without dashes
                Logger.LogInfo("Sending feedback request. Request-ID: " + requestID);
                request = WebRequest.Create(FeedbackURI) as HttpWebRequest;
                request.Method = "POST";
                // The Basic credentials are encoded as ISO-8859-1 bytes and then as Base64.
                var authInfo = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes("FEEDBACK_USER:FEEDBACK_PASSWORD"));
                // This boundary must match the one written inside the body.
                request.ContentType = "multipart/form-data; boundary=" + BOUNDARY;
                request.Headers.Add("Authorization", "Basic " + authInfo);
                request.Headers.Add("Request-ID", requestID);
    
                //metadata
                string metaDataParams = GetMetadataPairs();

                //meta data
                var metaArray = Encoding.UTF8.GetBytes(metaDataParams);
                var logContentBytes = GetZipMetadata(); //add content of log file

                byte[] dataInBytes = metaArray.Concat(logContentBytes).ToArray();

                // ContentLength has to be set before the request stream is opened and must equal
                // the number of bytes written.
                request.ContentLength = dataInBytes.Length;
                request.KeepAlive = true;
                using (Stream stream = request.GetRequestStream())
                {
                    // Write the bytes obtained from the file
                    stream.Write(dataInBytes, 0, dataInBytes.Length);
                }

                //send request
                using (var webResponse = request.GetResponse())
                using (var responseStream = webResponse.GetResponseStream())
                using (var responseReader = new StreamReader(responseStream))
                {
                    // The reply is read to the end and discarded, so success means only that no
                    // exception occurred.
                    responseReader.ReadToEnd();
                }
                Logger.LogInfo("Success sending feedback");
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, whether in building the body, connecting or reading the response,
                // is logged with tracking data and reported as false.
                Logger.LogErrorWithGATracking(ex, EventAction.Feedback, _vodUserInfo, null, meetingId);
                return false;
            }
        }
    }
}
