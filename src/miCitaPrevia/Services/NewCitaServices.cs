/*
 * Wraps three calls to the appointment web service: listing free dates, listing free time slots
 * for a date, and booking an appointment. Each method fills a request model, serializes it to JSON
 * with Newtonsoft and sends it in a header named "request" on a GET to an endpoint name appended
 * to Settings.UrlServicesWebSetting. The same request also carries an Accept header for JSON and
 * an Accept-Language header taken from the app language setting. A successful response body is
 * deserialized into the method's result model. Any exception is rethrown as a plain Exception that
 * keeps only the original message.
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
    public class NewCitaServices
    {
        /// <summary>
        /// Returns the free dates for the given file, agenda and centre starting at _fecha. _dias
        /// is sent as text in nFechas, so 7 becomes "7". _telefonica is lower-cased because
        /// bool.ToString gives "True" or "False", so the service receives "true" or "false".
        /// </summary>
        public async Task<FechasLibres> FechasLibres(string _numexp, string _agenda, string _codcentro, string _fecha, int _dias, bool _telefonica, string _secuencia)
        {
            // Returned unchanged when the status code is not a success, so an HTTP error gives the
            // caller an empty model rather than an exception.
            FechasLibres _fechasLibres = new FechasLibres();

            PostFechaLibres postFechaLibres = new PostFechaLibres
            {
                numeroExpediente = _numexp,
                agenda = _agenda,
                centro = _codcentro,
                fecha = _fecha,
                nFechas = _dias.ToString(),
                telefonica = _telefonica.ToString().ToLower(),
                aplicacion = Settings.TipoDispKeySetting,
                secuencia = _secuencia.ToString()
            };

            try
            {
                var uri = Settings.UrlServicesWebSetting + "obtenerFechasLibresJson";
                var reqSerialized = JsonConvert.SerializeObject(postFechaLibres);

                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Settings.LanguageAppKeySetting));

                // The GET carries no body, so the whole serialized request travels as this header
                // value.
                client.DefaultRequestHeaders.Add("request", reqSerialized);

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    _fechasLibres = JsonConvert.DeserializeObject<FechasLibres>(await response.Content.ReadAsStringAsync());
                }

                return _fechasLibres;
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception with only the message text, without the
                // original exception type or inner exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as FechasLibres against the free-slots endpoint, but it sends no count of
        /// dates because it asks about the single date in _fecha.
        /// </summary>
        public async Task<HorasLibres> HorasLibres(string _numexp, string _agenda, string _codcentro, string _fecha, bool _telefonica, string _secuencia)
        {
            HorasLibres _horasLibres = new HorasLibres();

            PostHorasLibres postHorasLibres = new PostHorasLibres
            {
                numeroExpediente = _numexp,
                agenda = _agenda,
                centro = _codcentro,
                fecha = _fecha,
                telefonica = _telefonica.ToString().ToLower(),
                aplicacion = Settings.TipoDispKeySetting,
                secuencia = _secuencia.ToString()
            };

            try
            {
                var uri = Settings.UrlServicesWebSetting + "obtenerHuecosLibresJson";
                var reqSerialized = JsonConvert.SerializeObject(postHorasLibres);

                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Settings.LanguageAppKeySetting));

                client.DefaultRequestHeaders.Add("request", reqSerialized);

                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    _horasLibres = JsonConvert.DeserializeObject<HorasLibres>(await response.Content.ReadAsStringAsync());
                }

                return _horasLibres;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Books the appointment. Unlike the two lookups, a non-success status throws instead of
        /// returning an empty model. The phone number is sent only for phone appointments and is an
        /// empty string otherwise.
        /// </summary>
        public async Task<CitaGrabada> GrabarCita(UserData userData, DateTime _fecha, NewCitaModel newCitaModel, bool _isCitaPhone, string _agendaOrigen, string _codcentroOrigen, string _secuencia)
        {
            CitaGrabada cita = new CitaGrabada();

            try
            {
                PostaSaveCita postSaveCita = new PostaSaveCita
                {
                    numeroExpediente = userData.datos.NumeroExpediente,
                    telefono = _isCitaPhone ? userData.datos.Telefono : "",
                    fecha = _fecha.ToString("dd'/'MM'/'yyyy"),
                    hora = newCitaModel.Hora,
                    centroOrigen = _codcentroOrigen,
                    agendaOrigen = _agendaOrigen,
                    centroDestino = newCitaModel.CentroDestino,
                    agendaDestino = newCitaModel.AgendaDestino,
                    bloque = newCitaModel.Bloque,
                    acto = newCitaModel.Acto,
                    duracion = newCitaModel.Duracion,
                    aplicacion = Settings.TipoDispKeySetting,
                    cip = userData.datos.Codigo,
                    secuencia = _secuencia.ToString()
                };

                var uri = Settings.UrlServicesWebSetting + "solicitarCitaNuevaJson";
                var reqSerialized = JsonConvert.SerializeObject(postSaveCita);

                var client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(Settings.LanguageAppKeySetting));

                client.DefaultRequestHeaders.Add("request", reqSerialized);
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    cita = JsonConvert.DeserializeObject<CitaGrabada>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    // Raised inside the try, so the catch below rethrows it with the same
                    // localized message.
                    throw new Exception(AppResources.errorContactSW);
                }

                return cita;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
