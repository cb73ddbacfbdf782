/*
 * Client for the favourites web service: adding a favourite, listing favourites, removing one, and
 * removing all. Each method builds a new HttpClient with only a JSON Accept header; language
 * travels in the payload as idioma, not as a header. Each method serializes a parameter object
 * into the "request" header of a GET to a path under the favourites base URL. The nested parameter
 * classes fill the owner's file number, language, device type and app id from settings, so callers
 * set only the fields specific to a favourite. Replies are checked in a fixed order (status, null
 * body, error, informational message), and any of these failures throws a plain Exception with
 * text only.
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
    public class FavsServices
    {
        /// <summary>
        /// Returns true only when the status is a success, the body is not null, and neither error
        /// nor informacion is present. A reply such as {"informacion":{"mensaje":"..."}} counts as
        /// a failure and throws with that mensaje.
        /// </summary>
        public async Task<bool> InsertarFavorito(string _cipfav, string _cvv, string _nExpediente, string _nExpedienteFav)
        {
            string url = Settings.UrlServicesWebFavs + "insertarFavorito";

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            ResultAddFav resultDatos;
            // Only the favourite's cip, cvv and file number come from the arguments. The owner's
            // file number, app id, device type and language come from PostAddFav's settings
            // defaults.
            PostAddFav _parametros = new PostAddFav()
            {
                nExpediente = _nExpediente,
                cipFav = _cipfav,
                cvv = _cvv,
                nExpedienteFav = _nExpedienteFav
            };

            try
            {
                string serializedParametros = JsonConvert.SerializeObject(_parametros);
                client.DefaultRequestHeaders.Add("request", serializedParametros);

                var result = await client.GetAsync(url);

                if (result.IsSuccessStatusCode)
                {
                    var content = await result.Content.ReadAsStringAsync();
                    resultDatos = JsonConvert.DeserializeObject<ResultAddFav>(content);
                }
                else
                {
                    throw new Exception(AppResources.errorContactSW);
                }
                // Catches a body that is the JSON literal null, which would otherwise fail on the
                // field checks below.
                if (resultDatos == null)
                {
                    throw new Exception(AppResources.errorContactSW);
                }
                if (resultDatos.error != null)
                {
                    throw new Exception(resultDatos.error.descripcion);
                }
                if (resultDatos.informacion != null)
                {
                    throw new Exception(resultDatos.informacion.mensaje);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the model only when it has neither error nor informacion. A failed status does
        /// not throw directly here: result stays null, and the null check then throws the contact
        /// error.
        /// </summary>
        public async Task<FavsModel> ListFavoritos()
        {
            FavsModel result = null;
            string url = Settings.UrlServicesWebFavs + "listarFavoritos";

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            PostListFavs _parametros = new PostListFavs();

            try
            {
                string serializedParametros = JsonConvert.SerializeObject(_parametros);

                client.DefaultRequestHeaders.Add("request", serializedParametros);

                var _result = await client.GetAsync(url);

                if (_result.IsSuccessStatusCode)
                {
                    var content = await _result.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<FavsModel>(content);
                }
                if (result == null)
                {
                    throw new Exception(AppResources.errorContactSW);
                }
                if (result.error != null)
                {
                    throw new Exception(result.error.descripcion);
                }
                if (result.informacion != null)
                {
                    throw new Exception(result.informacion.mensaje);
                }
                return result;
            }
            catch (HttpRequestException)
            {
                throw new Exception(AppResources.errorContactSW);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// A status that is not a success is reported as a contact error, as InsertarFavorito does.
        /// </summary>
        public async Task EliminarFavorito(string nexpediente)
        {
            ErrorCodeSW result = null;

            string url = Settings.UrlServicesWebFavs + "eliminarFavorito";

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            PostEliminarFav _parametros = new PostEliminarFav()
            {
                nExpedienteFav = nexpediente
            };

            try
            {
                string serializedParametros = JsonConvert.SerializeObject(_parametros);
                client.DefaultRequestHeaders.Add("request", serializedParametros);

                var _result = await client.GetAsync(url);

                if (_result.IsSuccessStatusCode)
                {
                    var content = await _result.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ErrorCodeSW>(content);
                }
                else
                {
                    throw new Exception(AppResources.errorContactSW);
                }
                // An empty body, a null result or a reply without codigo all count as success;
                // only a present codigo throws, with descripcion as the message.
                if (result != null && result.codigo != null)
                {
                    throw new Exception(result.descripcion);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Removes the whole favourites list of the owner file number held in settings; like
        /// EliminarFavorito, a failed status is a contact error.
        /// </summary>
        public async Task EliminarFavoritos()
        {
            ErrorCodeSW result = null;

            string url = Settings.UrlServicesWebFavs + "borrarFavoritos";

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            PostEliminarFavs _parametros = new PostEliminarFavs();

            try
            {
                string serializedParametros = JsonConvert.SerializeObject(_parametros);
                client.DefaultRequestHeaders.Add("request", serializedParametros);

                var _result = await client.GetAsync(url);

                if (_result.IsSuccessStatusCode)
                {
                    var content = await _result.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<ErrorCodeSW>(content);
                }
                else
                {
                    throw new Exception(AppResources.errorContactSW);
                }
                // Same rule as EliminarFavorito: only a reply with a codigo is treated as an
                // error.
                if (result != null && result.codigo != null)
                {
                    throw new Exception(result.descripcion);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Every field is filled from settings by the property initializers, which run when the
        /// object is constructed. The list requested therefore belongs to the owner file number
        /// stored in settings at that moment; later settings changes are not seen by an existing
        /// instance.
        /// </summary>
        public class PostListFavs
        {
            public string nExpediente { get; set; } = Settings.NFavsExpePropietario;
            public string idioma { get; set; } = Settings.LanguageAppKeySetting;
            public string tipoDispositivo { get; set; } = Settings.TipoDispKeySetting;
            public string idApp { get; set; } = Settings.idApp;
        }

        /// <summary>
        /// nExpedienteFav names the favourite to remove, while nExpediente is the owner's file
        /// number, taken from settings.
        /// </summary>
        public class PostEliminarFav
        {
            public string nExpedienteFav { get; set; }
            public string nExpediente { get; set; } = Settings.NFavsExpePropietario;
            public string idioma { get; set; } = Settings.LanguageAppKeySetting;
            public string tipoDispositivo { get; set; } = Settings.TipoDispKeySetting;
            public string idApp { get; set; } = Settings.idApp;
        }

        /// <summary>
        /// Same fields as PostListFavs, sent to the endpoint that clears the owner's whole list.
        /// </summary>
        public class PostEliminarFavs
        {
            public string nExpediente { get; set; } = Settings.NFavsExpePropietario;
            public string idioma { get; set; } = Settings.LanguageAppKeySetting;
            public string tipoDispositivo { get; set; } = Settings.TipoDispKeySetting;
            public string idApp { get; set; } = Settings.idApp;
        }

        /// <summary>
        /// Mixes caller-set fields (nExpedienteFav, cvv, cipFav) with owner and device fields
        /// defaulted from settings at construction.
        /// </summary>
        public class PostAddFav
        {
            public string nExpediente { get; set; } = Settings.NFavsExpePropietario;
            public string nExpedienteFav { get; set; }
            public string cvv { get; set; }
            public string cipFav { get; set; }
            public string idApp { get; set; } = Settings.idApp;
            public string tipoDispositivo { get; set; } = Settings.TipoDispKeySetting;
            public string idioma { get; set; } = Settings.LanguageAppKeySetting;
        }

        /// <summary>
        /// Reply shape for adding a favourite: success is when both parts are null; either one
        /// being present makes InsertarFavorito throw.
        /// </summary>
        public class ResultAddFav
        {
            public InfoSWModel informacion { get; set; }
            public ErrorCodeSW error { get; set; }
        }
    }
}
