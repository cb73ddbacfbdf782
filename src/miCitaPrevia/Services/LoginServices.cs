/*
 * Looks up a patient's data by cip through the web service. A PostLogin object is serialized into
 * the "request" header of a GET to datosPacienteJson, with JSON Accept and language headers. The
 * UserData is returned only when the status is a success, the body is not null and there is no
 * error object. Otherwise the method throws with the contact-error text or the service's
 * description, rethrown as a plain Exception holding the message only.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using miCitaPrevia.Helpers;
using miCitaPrevia.Models;
using miCitaPrevia.Resx;
using Newtonsoft.Json;

namespace miCitaPrevia.Services
{
    public class LoginServices
    {
        public async Task<UserData> ConsultarDemandante(string _cip)
        {
            // aplicacion here carries the app id, whereas CitasFutPostCF and PostChangeTlf send
            // the device type under the same property name.
            PostLogin _parametros = new PostLogin() { aplicacion = Settings.idApp, demandante = _cip };
            UserData result = null;

            try
            {
                string url = Settings.UrlServicesWebSetting + "datosPacienteJson";
                string serializedParametros = JsonConvert.SerializeObject(_parametros);

                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Settings.LanguageAppKeySetting));
                client.DefaultRequestHeaders.Add("request", serializedParametros);

                var _result = await client.GetAsync(url);

                if (_result.IsSuccessStatusCode)
                {
                    var content = await _result.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<UserData>(content);
                }
                else
                {
                    throw new Exception(AppResources.errorContactSW);
                }
                if (result == null)
                {
                    throw new Exception(AppResources.errorContactSW);
                }
                if (result.error != null)
                {
                    throw new Exception(result.error.descripcion);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// No defaults: both values are set by ConsultarDemandante before serializing.
        /// </summary>
        public class PostLogin
        {
            public string aplicacion { get; set; }
            public string demandante { get; set; }
        }
    }
}
