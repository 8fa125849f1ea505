// Stand-in for the Lync client program: while it runs, it is the running, signed-in client. It keeps
// the user's presence and the contacts (from contacts.txt or the file named as its argument) in the
// state file that the Microsoft.Lync.Model stand-in reads and writes, takes typed commands, and
// prints every presence change.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Microsoft.Lync.Model
{
    internal static class Program
    {
        private const string Help = "commands: presence <Free|Busy|DoNotDisturb|TemporarilyAway|Away|Offline> [activity id], signout, signin, quit";

        private static void Main(string[] args)
        {
            string contacts = args.Length > 0 ? args[0] : Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "contacts.txt");
            var state = new StandInState();
            state.Contacts.AddRange(File.ReadAllLines(contacts).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")));
            state.Write();
            Console.WriteLine("Lync client stand-in signed in; state in " + StandInState.FilePath);
            Console.WriteLine(Help);
            new Thread(PrintChanges) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != "quit")
            {
                if (line == null)
                {
                    // No console input: run until stopped.
                    Thread.Sleep(Timeout.Infinite);
                }
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                state = StandInState.Read();
                ContactAvailability availability;
                if (words[0] == "presence" && words.Length > 1 && Enum.TryParse(words[1], out availability))
                {
                    state.Availability = availability;
                    state.ActivityId = words.Length > 2 ? words[2] : words[1];
                }
                else if (words[0] == "signout" || words[0] == "signin")
                {
                    state.SignedIn = words[0] == "signin";
                    Console.WriteLine(state.SignedIn ? "Signed in." : "Signed out.");
                }
                else
                {
                    Console.WriteLine(Help);
                    continue;
                }
                state.Write();
            }
        }

        private static void PrintChanges()
        {
            string last = null;
            while (true)
            {
                var state = StandInState.Read();
                string presence = state.Availability + " (" + state.ActivityId + ")";
                if (presence != last)
                    Console.WriteLine("Presence: " + presence);
                last = presence;
                Thread.Sleep(250);
            }
        }
    }
}
