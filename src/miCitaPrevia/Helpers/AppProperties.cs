/*
 * Builds the app's startup settings and writes them to Xamarin.Essentials Preferences: service
 * base URLs, a push key, device identifiers, a one-letter device-type code, the UI language and a
 * search window in days. Each call rewrites the URLs, key, device token, device type and day
 * count. The external push id and the language are written only when their Settings values are
 * empty. The chosen language also goes into AppResources.Culture, so resource strings read after
 * this call use that culture.
 */
using System;
using System.Globalization;
using System.Threading;
using miCitaPrevia.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace miCitaPrevia.Helpers
{
    public static class AppProperties
    {
        public static void SetAppProperties()
        {
            // The locals start empty and then receive the production values, which are kept unless
            // the environment override below is present.
            string UrlServicesWebSetting = string.Empty;
            string UrlServicesWebFavs = string.Empty;
            string UrlServicesWebTSI = string.Empty;
            string UrlSevicesWebPush = string.Empty;
            string OneSignalKey = string.Empty;
            #region Urls
            //PRODUCCION
            UrlServicesWebSetting = "https://citas.example/peticion/servicio/";
            UrlServicesWebFavs = "https://favoritos.example/misfavoritos/";
            UrlServicesWebTSI = "https://acceso.example/AccesoCiudadano/v02r00/";
            UrlSevicesWebPush = "https://push.example/pushpro/";

            // MICITAPREVIA_URL (e.g. http://127.0.0.1:5080/) points the four services at one other server.
            string baseUrl = Environment.GetEnvironmentVariable("MICITAPREVIA_URL");
            // A null or empty variable keeps the production URLs. The override must end with a
            // slash, because each path suffix is appended to it directly; without one, host and
            // path would run together.
            if (!string.IsNullOrEmpty(baseUrl))
            {
                UrlServicesWebSetting = baseUrl + "peticion/servicio/";
                UrlServicesWebFavs = baseUrl + "misfavoritos/";
                UrlServicesWebTSI = baseUrl + "AccesoCiudadano/v02r00/";
                UrlSevicesWebPush = baseUrl + "pushpro/";
            }

            OneSignalKey = "<ONESIGNAL_APP_ID>";

            // Each value is stored under a key spelled exactly like its local variable, so code
            // reading these preferences must use the same strings.
            Preferences.Set("UrlServicesWebSetting", UrlServicesWebSetting);
            Preferences.Set("UrlServicesWebFavs", UrlServicesWebFavs);
            Preferences.Set("UrlServicesWebTSI", UrlServicesWebTSI);
            Preferences.Set("UrlSevicesWebPush", UrlSevicesWebPush);
            Preferences.Set("OneSignalKey", OneSignalKey);

            // A fresh GUID is stored every time this method runs, so tokenDispositivo is replaced
            // on each call rather than kept.
            Guid myuuid = Guid.NewGuid();
            Preferences.Set("tokenDispositivo", myuuid.ToString());

            // This is only created when Settings.OneSignalExternalId reports an empty string. The
            // stored value is a GUID, a hyphen and the current Unix time in seconds, for example
            // the 36-character GUID text followed by "-" and a ten-digit seconds count.
            if (Settings.OneSignalExternalId == "")
            {
                Guid onesignalExternalId = Guid.NewGuid();
                Preferences.Set("OneSignalExternalId", onesignalExternalId.ToString() + "-" + DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            }
            #endregion

            #region Tipo dispositivo
            // The default "I" also covers platforms other than iOS and Android, and any idiom
            // other than phone or tablet. The mapping is: iOS phone gives I, iOS tablet gives p,
            // Android phone gives A and Android tablet gives D.
            string tipoDisp = "I";
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    tipoDisp = "I";
                }
                else
                {
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        tipoDisp = "p";
                    }
                }
            }
            else
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    if (Device.Idiom == TargetIdiom.Phone)
                    {
                        tipoDisp = "A";
                    }
                    else
                    {
                        if (Device.Idiom == TargetIdiom.Tablet)
                        {
                            tipoDisp = "D";
                        }
                    }
                }
            }
            Preferences.Set("TipoDispKeySetting", tipoDisp);
            #endregion

            #region Idioma

            string languageKey = string.Empty;

            // With no stored language, the choice comes from the device culture: "en" gives "en",
            // and "es" or any other code (for example "fr") gives "es". The result is saved, so
            // later calls take the else branch.
            if (Settings.LanguageAppKeySetting == "")
            {
                if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName != "en" && CultureInfo.CurrentCulture.TwoLetterISOLanguageName != "es")
                {
                    languageKey = "es";
                }
                else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "en")
                {
                    languageKey = "en";
                }
                else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "es")
                {
                    languageKey = "es";
                }

                Preferences.Set("LanguageAppKeySetting", languageKey);
            }
            else
            {
                // Only this branch sets the thread's CurrentUICulture; the first-run branch leaves
                // it unchanged.
                languageKey = Settings.LanguageAppKeySetting;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(languageKey);
            }

            // Both branches reach this line, so AppResources lookups follow languageKey even when
            // the thread culture was not set.
            AppResources.Culture = new CultureInfo(languageKey);
            #endregion

            #region Numero días para localizar citas  previas
            // How many days ahead to search for appointments, overwritten with 15 on each call.
            Preferences.Set("NumDiasKeySetting", 15);

            #endregion
        }
    }
}
