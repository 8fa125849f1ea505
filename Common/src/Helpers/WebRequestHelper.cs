using System.IO;
using System.Net;
using System.Text;
using Common.Enums;
using Newtonsoft.Json;

namespace Common.Helpers
{
    /// <summary>
    /// Plain HTTP requests to local services. Failures are thrown as they come (WebException), so
    /// each caller decides what a failure means.
    /// </summary>
    public static class WebRequestHelper
    {
        private const int TimeoutMilliseconds = 5000;

        /// <summary>
        /// Sends a request without a body and reads the response as the deserializer says; with
        /// DeserializerType.Undefined the body is read and default(T) returned.
        /// </summary>
        public static T Send<T>(string url, WebRequestMethod method, DeserializerType deserializer)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method.ToString();
            request.Timeout = TimeoutMilliseconds;
            request.KeepAlive = false;
            if (method != WebRequestMethod.GET)
                request.ContentLength = 0;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                string body = reader.ReadToEnd();
                return deserializer == DeserializerType.Json ? JsonConvert.DeserializeObject<T>(body) : default(T);
            }
        }
    }
}
