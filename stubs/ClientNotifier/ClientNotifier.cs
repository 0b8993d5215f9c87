// Stand-in for the client program that shows the service's notifications to the user: it records every
// notification it is handed and delivers it only to applications that listen.
namespace Stubs
{
    using System.Collections.Generic;

    public static class ClientNotifier
    {
        private static readonly HashSet<string> Listening = new HashSet<string>();
        private static readonly List<KeyValuePair<string, string>> Received = new List<KeyValuePair<string, string>>();

        /// <summary>Gets the notifications handed over so far (application name, notification), oldest first.</summary>
        public static IList<KeyValuePair<string, string>> Notifications
        {
            get
            {
                lock (Received)
                {
                    return Received.ToArray();
                }
            }
        }

        /// <summary>Marks an application as listening (or no longer listening) for notifications.</summary>
        public static void Listen(string applicationName, bool listening = true)
        {
            lock (Received)
            {
                if (listening)
                {
                    Listening.Add(applicationName);
                }
                else
                {
                    Listening.Remove(applicationName);
                }
            }
        }

        /// <summary>Records the notification; true when the application listens, so it was delivered.</summary>
        public static bool Notify(string applicationName, string notification)
        {
            lock (Received)
            {
                Received.Add(new KeyValuePair<string, string>(applicationName, notification));
                return Listening.Contains(applicationName);
            }
        }
    }
}
