/*
 * Fetches the version record for this device type from the web service and returns it, or null on
 * any failure. The URL is the base address from settings, then the device type, then "/version". A
 * GET is sent with JSON Accept and app-language headers and a 20-second timeout, and the body is
 * deserialized with Newtonsoft.Json. A failed status, a network error and a timeout all end in
 * null, so callers cannot tell these cases apart.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using miCitaPrevia.Helpers;
using miCitaPrevia.Models;
using Newtonsoft.Json;

namespace miCitaPrevia.Services
{
    public class AppVersionServices
    {
        public async Task<VersionAppSSGG> GetCheckVersion()
        {
            var url = Settings.UrlServicesWebSetting + Settings.TipoDispKeySetting + "/version";

            HttpClient httpClient = new HttpClient();
            // A request that passes 20 seconds throws, and the catch below turns that into a null
            // result.
            httpClient.Timeout = new TimeSpan(0, 0, 20);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Settings.LanguageAppKeySetting));

            try
            {
                VersionAppSSGG versionCheckModel = null;
                var _result = await httpClient.GetAsync(url);
                if (_result.IsSuccessStatusCode)
                {
                    var content = await _result.Content.ReadAsStringAsync();

                    // A body holding only the JSON literal null also deserializes to null here.
                    versionCheckModel = JsonConvert.DeserializeObject<VersionAppSSGG>(content);
                }
                else
                {
                    return null;
                }
                return versionCheckModel;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                return null;
            }
        }
    }
}
