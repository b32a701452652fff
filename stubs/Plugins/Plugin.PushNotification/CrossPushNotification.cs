// Stand-in for Plugin.PushNotification: CrossPushNotification.Current with the events the app attaches. There is
// no push service here; a test raises each event with the Raise... methods, and the handlers run at once on the
// caller's thread (post to the Forms main thread first when they touch the UI, as the platform would).
using System;
using System.Collections.Generic;

namespace Plugin.PushNotification
{
    public static class CrossPushNotification
    {
        private static readonly Lazy<IPushNotification> current = new Lazy<IPushNotification>(() => new PushNotificationManager());

        public static bool IsSupported => true;

        public static IPushNotification Current => current.Value;
    }

    public interface IPushNotification
    {
        /// <summary>The last token given by RaiseTokenRefresh, or null.</summary>
        string Token { get; }

        event EventHandler<PushNotificationTokenEventArgs> OnTokenRefresh;

        event EventHandler<PushNotificationDataEventArgs> OnNotificationReceived;

        event EventHandler<PushNotificationResponseEventArgs> OnNotificationOpened;

        event EventHandler<PushNotificationResponseEventArgs> OnNotificationAction;

        /// <summary>The push service gave a new token (for tests).</summary>
        void RaiseTokenRefresh(string token);

        /// <summary>A notification arrived while the app runs (for tests).</summary>
        void RaiseNotificationReceived(IDictionary<string, object> data);

        /// <summary>The user tapped a notification (for tests).</summary>
        void RaiseNotificationOpened(IDictionary<string, object> data, string identifier = "");

        /// <summary>The user chose an action button of a notification (for tests).</summary>
        void RaiseNotificationAction(string identifier, IDictionary<string, object> data);
    }

    public class PushNotificationTokenEventArgs : EventArgs
    {
        public PushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class PushNotificationDataEventArgs : EventArgs
    {
        public PushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class PushNotificationResponseEventArgs : EventArgs
    {
        public PushNotificationResponseEventArgs(IDictionary<string, object> data, string identifier = "")
        {
            Data = data;
            Identifier = identifier;
        }

        /// <summary>The notification's payload.</summary>
        public IDictionary<string, object> Data { get; }

        /// <summary>The action chosen; empty when the notification itself was tapped.</summary>
        public string Identifier { get; }
    }

    internal sealed class PushNotificationManager : IPushNotification
    {
        private volatile string token;

        public string Token => token;

        public event EventHandler<PushNotificationTokenEventArgs> OnTokenRefresh;

        public event EventHandler<PushNotificationDataEventArgs> OnNotificationReceived;

        public event EventHandler<PushNotificationResponseEventArgs> OnNotificationOpened;

        public event EventHandler<PushNotificationResponseEventArgs> OnNotificationAction;

        public void RaiseTokenRefresh(string newToken)
        {
            token = newToken;
            OnTokenRefresh?.Invoke(this, new PushNotificationTokenEventArgs(newToken));
        }

        public void RaiseNotificationReceived(IDictionary<string, object> data) =>
            OnNotificationReceived?.Invoke(this, new PushNotificationDataEventArgs(data));

        public void RaiseNotificationOpened(IDictionary<string, object> data, string identifier = "") =>
            OnNotificationOpened?.Invoke(this, new PushNotificationResponseEventArgs(data, identifier));

        public void RaiseNotificationAction(string identifier, IDictionary<string, object> data) =>
            OnNotificationAction?.Invoke(this, new PushNotificationResponseEventArgs(data, identifier));
    }
}
