/*
 * Declares one query that reports the app's notification settings as a single boolean.
 */
namespace miCitaPrevia.Services
{
    public interface IDevicePushService
    {
        bool GetApplicationNotificationSettings();
    }
}
