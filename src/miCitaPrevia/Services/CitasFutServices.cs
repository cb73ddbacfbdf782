/*
 * Calls the appointment web service to list a patient's future appointments, to delete one, and to
 * change the phone number on one. Each method builds its own HttpClient with JSON Accept and
 * app-language headers. CitasFuturas and ChangeTlfCitaFutura send their parameters as serialized
 * JSON in a "request" header of a GET. DeleteCita puts the appointment code and file number in the
 * URL path instead. Each catch rethrows a plain Exception carrying only the message, so callers
 * get the text but lose the original exception type and stack trace.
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
    /// <summary>
    /// CitasFuturas serializes this into the "request" header as {"cip":...,"aplicacion":...}.
    /// aplicacion takes the device type from settings when the object is constructed.
    /// </summary>
    public class CitasFutPostCF
    {
        public string cip { get; set; }
        public string aplicacion { get; set; } = Settings.TipoDispKeySetting;
    }

    public class CitasFutServices
    {
        /// <summary>
        /// A failed status does not throw: the empty CitasFut created above is returned as it is.
        /// Only network or deserialization errors reach the catch.
        /// </summary>
        public async Task<CitasFut> CitasFuturas(string _cip)
        {
            CitasFutPostCF _parametros = new CitasFutPostCF() { cip = _cip };
            CitasFut _citasFut = new CitasFut();
            try
            {
                string url = Settings.UrlServicesWebSetting + "citasRegistradasJson";
                string serializedParametros = JsonConvert.SerializeObject(_parametros);

                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Settings.LanguageAppKeySetting));
                // The service reads its parameters from this header, not from a query string or a
                // body. The header value is the whole JSON text of the parameter object.
                client.DefaultRequestHeaders.Add("request", serializedParametros);

                var _result = await client.GetAsync(url);

                if (_result.IsSuccessStatusCode)
                {
                    var content = await _result.Content.ReadAsStringAsync();
                    // If the body is the JSON literal null, null replaces the empty instance and
                    // is returned.
                    _citasFut = JsonConvert.DeserializeObject<CitasFut>(content);
                }
                return _citasFut;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns true only on a success status whose reply has no ErrorCF. Otherwise it throws
        /// with either the status or the service's own description. The reply is read as CitasFut
        /// only to inspect ErrorCF.
        /// </summary>
        public async Task<bool> DeleteCita(string _numExp, string _codigoCita)
        {
            CitasFut _citasFut = new CitasFut();
            try
            {
                // The appointment code comes first in the path, then the file number, both
                // inserted as given.
                string url = Settings.UrlServicesWebSetting + Settings.TipoDispKeySetting + "/eliminar/cita/codigo/" + _codigoCita + "/expediente/" + _numExp;

                var client = new HttpClient()
                {
                    DefaultRequestHeaders =
                    {
                        Accept = { new MediaTypeWithQualityHeaderValue("application/json") },
                        AcceptLanguage = { new StringWithQualityHeaderValue(Settings.LanguageAppKeySetting) }
                    }
                };

                HttpResponseMessage _result = await client.GetAsync(url);

                if (!_result.IsSuccessStatusCode)
                {
                    // HttpStatusCode concatenates as its enum name, so a 404 reads "...error
                    // NotFound".
                    throw new Exception("Se ha producido un error " + _result.StatusCode);
                }
                var content = await _result.Content.ReadAsStringAsync();
                _citasFut = JsonConvert.DeserializeObject<CitasFut>(content);
                if (_citasFut.ErrorCF != null)
                {
                    throw new Exception(_citasFut.ErrorCF.descripcion);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Has three outcomes. It returns true when the service reports resultado true, and false
        /// when it reports false. It throws on an error object in the reply or on a failed status.
        /// The appointment code travels as secuencia.
        /// </summary>
        public async Task<bool> ChangeTlfCitaFutura(string _numExp, string _codigoCita, string _telefono)
        {
            PostChangeTlf _parametros = new PostChangeTlf() { numeroExpediente = _numExp, secuencia = _codigoCita, telefono = _telefono };
            try
            {
                string url = Settings.UrlServicesWebSetting + "modificarTelefonoCitaJson";
                string serializedParametros = JsonConvert.SerializeObject(_parametros);

                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Settings.LanguageAppKeySetting));
                client.DefaultRequestHeaders.Add("request", serializedParametros);

                var _result = await client.GetAsync(url);

                // A status that is not a success throws, like DeleteCita.
                ChangeTlf _telResult;

                if (_result.IsSuccessStatusCode)
                {
                    var content = await _result.Content.ReadAsStringAsync();

                    _telResult = JsonConvert.DeserializeObject<ChangeTlf>(content);
                    // The error object is checked before Datos, so a reply carrying both still
                    // throws.
                    if (_telResult.Error != null)
                    {
                        throw new Exception(_telResult.Error.descripcion);
                    }

                    if (!_telResult.Datos.resultado)
                    {
                        return false;
                    }
                }
                else
                {
                    throw new Exception("Se ha producido un error " + _result.StatusCode);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
