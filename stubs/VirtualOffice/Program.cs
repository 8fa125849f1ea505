// Stand-in for the "zaltatro - Virtual Office" softphone's local API (under /vod/) and for the
// vendor's update-info and feedback servers, which can't be had here. It listens on the loopback
// prefix given as its first argument and keeps its own state:
//   GET  /vod/user          the signed-in user from user.json; 401 while signed out
//   GET  /vod/calls         {"calls":[...]} with the current calls
//   POST /vod/call?number=N dials N: a call whose callee is N, until it is ended
//   POST /vod/control/{end|meeting|signout|signin}   a person's controls, also typed at the console
//   GET  /updateInfo.xml    the update info from updateInfo.xml
//   POST /feedback          a multipart upload; its fields and file go to feedback/<time>/
// Files are read from the folder given as the second argument (default: beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace VirtualOffice
{
    internal static class Program
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        private static readonly object Lock = new object();
        private static readonly List<object> Calls = new List<object>();
        private static bool _signedIn = true;
        private static string _folder;

        private static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://localhost:8470/";
            _folder = args.Length > 1 ? args[1] : AppDomain.CurrentDomain.BaseDirectory;
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Virtual Office stand-in on " + prefix + "; commands: end, meeting, signout, signin");
            new Thread(() =>
            {
                while (true)
                {
                    try { Answer(listener.GetContext()); }
                    catch (Exception exc) { Console.WriteLine(exc.Message); }
                }
            }) { IsBackground = true }.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
                Control(line.Trim());
            Thread.Sleep(Timeout.Infinite);
        }

        private static string Control(string command)
        {
            lock (Lock)
            {
                switch (command)
                {
                    case "end": Calls.Clear(); break;
                    case "meeting": Calls.Add(NewCall("Virtual Office Meeting")); break;
                    case "signout": _signedIn = false; break;
                    case "signin": _signedIn = true; break;
                    default: return "unknown command: " + command;
                }
                Console.WriteLine(command + ": " + Calls.Count + " call(s), " + (_signedIn ? "signed in" : "signed out"));
                return command;
            }
        }

        private static object NewCall(string callee)
        {
            return new { callId = Guid.NewGuid().ToString(), callee, outgoing = true, callState = 1, callStartTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
        }

        private static void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath;
            int status = 200;
            string body;
            try
            {
                if (path == "/vod/user")
                {
                    lock (Lock)
                        status = _signedIn ? 200 : 401;
                    body = status == 200 ? File.ReadAllText(Path.Combine(_folder, "user.json")) : "not signed in";
                }
                else if (path == "/vod/calls")
                {
                    lock (Lock)
                        body = JsonConvert.SerializeObject(new { calls = Calls });
                }
                else if (path == "/vod/call" && request.HttpMethod == "POST")
                {
                    string number = request.QueryString["number"];
                    lock (Lock)
                        Calls.Add(NewCall(number));
                    Console.WriteLine("Dialing " + number);
                    body = "dialing " + number;
                }
                else if (path.StartsWith("/vod/control/") && request.HttpMethod == "POST")
                {
                    body = Control(path.Substring("/vod/control/".Length));
                }
                else if (path == "/updateInfo.xml")
                {
                    body = File.ReadAllText(Path.Combine(_folder, "updateInfo.xml"));
                }
                else if (path == "/feedback" && request.HttpMethod == "POST")
                {
                    body = "saved in " + SaveFeedback(request);
                    Console.WriteLine("Feedback " + body);
                }
                else
                {
                    status = 404;
                    body = "not found";
                }
            }
            catch (Exception exc)
            {
                status = 500;
                body = exc.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Splits a multipart/form-data body at its boundary; text fields go to fields.txt as
        /// name=value lines, a file part to a file of its own name.
        /// </summary>
        private static string SaveFeedback(HttpListenerRequest request)
        {
            string boundary = "--" + request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1];
            string body;
            using (var reader = new StreamReader(request.InputStream, Latin1))
                body = reader.ReadToEnd();
            string folder = Path.Combine(_folder, "feedback", DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"));
            Directory.CreateDirectory(folder);
            var fields = new StringBuilder();
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n");
                if (headerEnd < 0) continue;
                string headers = part.Substring(0, headerEnd);
                string content = part.Substring(headerEnd + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                string name = Attribute(headers, "name");
                string fileName = Attribute(headers, "filename");
                if (fileName != null)
                    File.WriteAllBytes(Path.Combine(folder, fileName.Length > 0 ? Path.GetFileName(fileName) : name), Latin1.GetBytes(content));
                else if (name != null)
                    fields.AppendLine(name + "=" + Encoding.UTF8.GetString(Latin1.GetBytes(content)));
            }
            File.WriteAllText(Path.Combine(folder, "fields.txt"), fields.ToString());
            return folder;
        }

        private static string Attribute(string headers, string name)
        {
            string key = " " + name + "=\"";
            int start = headers.IndexOf(key);
            if (start < 0) return null;
            start += key.Length;
            return headers.Substring(start, headers.IndexOf('"', start) - start);
        }
    }
}
