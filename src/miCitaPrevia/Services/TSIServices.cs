/*
 * Checks an identity with the TSI service using the given cip and cvv, a fixed metodoAuth of "4",
 * and the app id and device token from Settings. The request is sent in the same way as the other
 * services: JSON in a "request" header on a GET. A result is returned only when the status is a
 * success, the body deserializes to a non-null model and that model carries no error. In every
 * other case the method throws an Exception with either the localized errorContactSW text or the
 * service's own error description.
 */
using miCitaPrevia.Helpers;
using miCitaPrevia.Models;
using miCitaPrevia.Resx;

using Newtonsoft.Json;

using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace miCitaPrevia.Services
{
    public class TSIServices
    {
        public async Task<VerUsuTSIModel> VerificarUsuarioTSI(string _cip, string _cvv)
        {
            VerUsuTSIModel result = null;

            var uri = Settings.UrlServicesWebTSI + "verificarIdentidadTSI";
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            PostVerificarUsuario postVerificarUsuario = new PostVerificarUsuario
            {
                cip = _cip,
                cvv = _cvv,
                metodoAuth = "4"
            };

            try
            {
                var reqSerialized = JsonConvert.SerializeObject(postVerificarUsuario);
                client.DefaultRequestHeaders.Add("request", reqSerialized);

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<VerUsuTSIModel>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    throw new Exception(AppResources.errorContactSW);
                }

                // A null here means the body deserialized to nothing, for example because it was
                // empty.
                if (result == null)
                {
                    throw new Exception(AppResources.errorContactSW);
                }

                // The service can report a failure inside a successful HTTP response, and its
                // description becomes the exception message shown to the caller.
                if (result.error != null)
                {
                    throw new Exception(result.error.descripcion);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Each of the three throws above passes through here and keeps its message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The initializers for idApp and tokenDispositivo read Settings when the object is
        /// constructed, so they reflect the values stored at that moment.
        /// </summary>
        public class PostVerificarUsuario
        {
            public string cip { get; set; }
            public string cvv { get; set; }
            public string metodoAuth { get; set; }
            public string idApp { get; set; } = Settings.idApp;
            public string tokenDispositivo { get; set; } = Settings.tokenDispositivo;
        }
    }
}
