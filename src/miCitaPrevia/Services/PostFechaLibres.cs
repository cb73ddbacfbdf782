/*
 * String-only parameter bag with no defaults. Unlike PostChangeTlf, aplicacion is not filled from
 * settings, so callers must set every field they want sent.
 */
using miCitaPrevia.Helpers;
using Newtonsoft.Json;

namespace miCitaPrevia.Services
{
    public class PostFechaLibres
    {
        public string numeroExpediente { get; set; }
        public string fecha { get; set; }
        public string nFechas { get; set; }
        public string centro { get; set; }
        public string agenda { get; set; }
        public string telefonica { get; set; }
        public string secuencia { get; set; }
        public string aplicacion { get; set; }
    }
}
