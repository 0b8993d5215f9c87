// Stand-in for the client program that shows the service's notifications to the user. No client
// program runs beside the service here, so no notification reaches one.
namespace Stubs
{
    public static class ClientNotifier
    {
        /// <summary>Hands the notification to the application's client; true when it was delivered.</summary>
        public static bool Notify(string applicationName, string notification)
        {
            return false;
        }
    }
}
