/*
 * ChangeTlfCitaFutura serializes this into its "request" header; aplicacion defaults to the
 * device-type setting when the object is constructed.
 */
using miCitaPrevia.Helpers;
using Newtonsoft.Json;

namespace miCitaPrevia.Services
{
    public class PostChangeTlf
    {
        public string numeroExpediente { get; set; }
        public string secuencia { get; set; }
        public string telefono { get; set; }
        public string aplicacion { get; set; } = Settings.TipoDispKeySetting;
    }
}
