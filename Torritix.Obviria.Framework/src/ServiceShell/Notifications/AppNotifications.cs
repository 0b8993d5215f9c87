namespace Torritix.Obviria.ServiceShell.Notifications
{
    using Stubs;
    using Torritix.Obviria.Update;

    /// <summary>What a notification tells the client application.</summary>
    public enum NotificationType
    {
        NotDefined,
        ApplyRebootPending,
        Reboot,
        Continue,
    }

    /// <summary>Sends notifications to the client applications.</summary>
    public static class AppNotifications
    {
        /// <summary>Hands the notification to the client notifier; true when the application received it.</summary>
        public static bool TriggerEvent(ApplicationInfo applicationInfo, NotificationType notificationType)
        {
            return ClientNotifier.Notify(applicationInfo.Name, notificationType.ToString());
        }
    }
}
