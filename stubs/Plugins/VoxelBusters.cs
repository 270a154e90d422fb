// Stand-in for the VoxelBusters Native Plugins (VoxelBusters.NativePlugins, VoxelBusters.CoreLibrary): remote notifications.
using System;
using System.Collections;

namespace VoxelBusters.CoreLibrary
{
    // Nothing in the game calls into this namespace (src/ only names it in using lines); this marker keeps it in existence.
    public static class CoreLibraryMarker { }
}

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static readonly NotificationService NotificationService = new NotificationService();
    }

    /// <summary>A received notification: the data the sender attached.</summary>
    public class CrossPlatformNotification
    {
        public IDictionary UserInfo;
    }

    public class NotificationService
    {
        public event Action<string, string> DidFinishRegisterForRemoteNotificationEvent;
        public event Action<CrossPlatformNotification> DidReceiveRemoteNotificationEvent;

        private string mToken;

        /// <summary>Registers with the push service; the device token reaches the registration event at once (error null).</summary>
        public void RegisterForRemoteNotifications()
        {
            mToken = mToken ?? Guid.NewGuid().ToString("N");
            Console.Error.WriteLine("[Notifications] registered, token " + mToken);
            if (DidFinishRegisterForRemoteNotificationEvent != null) DidFinishRegisterForRemoteNotificationEvent(mToken, null);
        }

        /// <summary>No more notifications arrive.</summary>
        public void UnregisterForRemoteNotifications()
        {
            mToken = null;
            Console.Error.WriteLine("[Notifications] unregistered");
        }

        /// <summary>Stand-in only (tests and the host's `notification KEY` line): a push notification arrives carrying userInfo; dropped when not registered.</summary>
        public void SimularNotificacionRecibida(IDictionary userInfo)
        {
            if (mToken == null)
            {
                Console.Error.WriteLine("[Notifications] notification dropped: not registered");
                return;
            }
            if (DidReceiveRemoteNotificationEvent != null)
                DidReceiveRemoteNotificationEvent(new CrossPlatformNotification { UserInfo = userInfo });
        }
    }
}
