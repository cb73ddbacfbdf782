// Stand-in for Xamarin.Essentials Connectivity, DeviceInfo, AppInfo, MainThread and Platform (the
// phone the app runs on): written from this app's callers (ViewModels/FavoritesViewModel.cs,
// AboutViewModel.cs, PagesViewModels.cs) and the Android head's (Events/EventTrackerDroid.cs).
namespace Xamarin.Essentials
{
    // Same values as the served package's: the app's compiled comparisons hold them.
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        /// <summary>The phone is online.</summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public static class DeviceInfo
    {
        /// <summary>The phone's Android version (12: notifications need no permission prompt).</summary>
        public static string VersionString => "12";
    }

    public static class AppInfo
    {
        public static string PackageName => "micitaprevia.droid";

        public static string VersionString => "1.0.0";
    }

    public static class MainThread
    {
        /// <summary>Runs the action on the phone's main (UI) thread, through Xamarin.Forms.</summary>
        public static void BeginInvokeOnMainThread(System.Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }

    public static class Platform
    {
        /// <summary>The application's context (Android only).</summary>
        public static Android.Content.Context AppContext { get; } = new Android.Content.Context();
    }
}
