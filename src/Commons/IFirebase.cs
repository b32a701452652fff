/*
 * Contract for analytics logging: events and user properties go in as string dictionaries,
 * exceptions as message and stack trace.
 */
using System.Collections.Generic;

namespace CyvoBex.Commons
{
    public interface IFirebase
    {
        void LogEvent(string eventName, Dictionary<string, string> paramenters);

        void LogUserProperty(string userId, Dictionary<string, string> properties);

        void LogException(string message, string stackTrace);
    }
}
