/*
 * Reads app settings from Xamarin.Essentials Preferences. Each value is keyed by its own property
 * name through nameof, so renaming a property changes the stored key and leaves any old value
 * unreachable. The class has no setters, so writers must use the same key strings. When a key is
 * absent, each getter falls back to a default: an empty string for most text settings, "I" for
 * TipoDispKeySetting, false for UseTouchIDKeySetting and PushAllow, and true for
 * FirstCitaTelKeySetting.
 */
using Xamarin.Essentials;


namespace miCitaPrevia.Helpers
{
    public static class Settings
    {
        public static string VersionActualKeySetting
        {
            get { return Preferences.Get(nameof(VersionActualKeySetting), "" ); }
        }

        public static string UrlServicesWebSetting
        {
            get { return Preferences.Get(nameof(UrlServicesWebSetting), ""); }
        }

        public static string UrlServicesWebTSI
        {
            get { return Preferences.Get(nameof(UrlServicesWebTSI), ""); }
        }

        public static string UrlServicesWebFavs
        {
            get { return Preferences.Get(nameof(UrlServicesWebFavs), ""); }
        }

        public static string UrlSevicesWebPush
        {
            get { return Preferences.Get(nameof(UrlSevicesWebPush), ""); }
        }

        public static string LanguageAppKeySetting
        {
            get { return Preferences.Get(nameof(LanguageAppKeySetting), ""); }
        }

        public static string TipoDispKeySetting
        {
            get { return Preferences.Get(nameof(TipoDispKeySetting), "I"); }
        }

        public static bool UseTouchIDKeySetting
        {
            get { return Preferences.Get(nameof(UseTouchIDKeySetting), false); }
        }

        public static int NumDiasKeySetting
        {
            // The default of 30 applies only when nothing was ever stored under this key; a stored
            // 0 is returned as is.
            get { return Preferences.Get(nameof(NumDiasKeySetting), 30); }
        }

        public static bool FirstCitaTelKeySetting
        {
            get { return Preferences.Get(nameof(FirstCitaTelKeySetting), true); }
        }

        public static string tokenDispositivo
        {
            get { return Preferences.Get(nameof(tokenDispositivo), ""); }
        }

        public static string idApp
        {
            // Unlike the URL settings, this falls back to a non-empty identifier.
            get { return Preferences.Get(nameof(idApp), "micitaPrevia"); }
        }

        public static string CIPFavsPropietario
        {
            get { return Preferences.Get(nameof(CIPFavsPropietario), ""); }
        }

        public static string NFavsExpePropietario
        {
            get { return Preferences.Get(nameof(NFavsExpePropietario), ""); }
        }
        public static string OneSignalExternalId
        {
            get { return Preferences.Get(nameof(OneSignalExternalId), ""); }
        }
        public static string OneSignalKey
        {
            get { return Preferences.Get(nameof(OneSignalKey), ""); }
        }

        public static bool PushAllow
        {
            get { return Preferences.Get(nameof(PushAllow), false); }
        }
    }
}
