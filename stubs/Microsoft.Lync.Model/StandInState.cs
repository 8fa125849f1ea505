// Stand-in for the Lync client SDK (Microsoft.Lync.Model): the state that the stand-in client
// program "lync" (stubs/LyncClient) and this assembly share through one file.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Microsoft.Lync.Model
{
    /// <summary>
    /// The file holds lines of key=value: signedin (1 or 0), availability (a number), activity, and
    /// one contact line per contact: address|first name|last name|EndpointType=number|...
    /// </summary>
    internal class StandInState
    {
        public static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("LYNC_STANDIN_STATE")
                    ?? Path.Combine(Path.GetTempPath(), "lync-stand-in-" + Environment.UserName + ".txt");
            }
        }

        public bool SignedIn = true;
        public ContactAvailability Availability = ContactAvailability.Free;
        public string ActivityId = "Free";
        public List<string> Contacts = new List<string>();

        /// <summary>The client runs while a process named lync runs.</summary>
        public static bool ClientRuns()
        {
            return Process.GetProcessesByName("lync").Length > 0;
        }

        public static StandInState Read()
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    var state = new StandInState();
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int equals = line.IndexOf('=');
                        if (equals < 0) continue;
                        string value = line.Substring(equals + 1);
                        switch (line.Substring(0, equals))
                        {
                            case "signedin": state.SignedIn = value == "1"; break;
                            case "availability": state.Availability = (ContactAvailability)int.Parse(value); break;
                            case "activity": state.ActivityId = value; break;
                            case "contact": state.Contacts.Add(value); break;
                        }
                    }
                    return state;
                }
                catch (IOException) when (attempt < 5)
                {
                    System.Threading.Thread.Sleep(50);
                }
            }
        }

        public void Write()
        {
            var lines = new List<string> { "signedin=" + (SignedIn ? "1" : "0"), "availability=" + (int)Availability, "activity=" + ActivityId };
            lines.AddRange(Contacts.Select(c => "contact=" + c));
            string temp = FilePath + "." + Process.GetCurrentProcess().Id;
            File.WriteAllLines(temp, lines);
            if (File.Exists(FilePath))
                File.Replace(temp, FilePath, null);
            else
                File.Move(temp, FilePath);
        }
    }
}
