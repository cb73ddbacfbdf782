/*
 * Holds the same string fields as PostFechaLibres except nFechas, none with a default, so
 * aplicacion and every other value is set by the caller.
 */
using miCitaPrevia.Helpers;
using Newtonsoft.Json;

namespace miCitaPrevia.Services
{
    public class PostHorasLibres
    {
        public string numeroExpediente { get; set; }
        public string fecha { get; set; }
        public string centro { get; set; }
        public string agenda { get; set; }
        public string telefonica { get; set; }
        public string secuencia { get; set; }
        public string aplicacion { get; set; }
    }
}
