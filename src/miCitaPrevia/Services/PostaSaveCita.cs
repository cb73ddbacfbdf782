/*
 * String-only parameter bag with no defaults; unlike PostChangeTlf and CitasFutPostCF, aplicacion
 * is not filled from settings. Fields left unset stay null, and Newtonsoft.Json writes them out as
 * null under its default settings.
 */
using miCitaPrevia.Helpers;
using Newtonsoft.Json;

namespace miCitaPrevia.Services
{
    public class PostaSaveCita
    {
        public string numeroExpediente { get; set; }
        public string cip { get; set; }
        public string telefono { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public string centroOrigen { get; set; }
        public string agendaOrigen { get; set; }
        public string centroDestino { get; set; }
        public string agendaDestino { get; set; }
        public string bloque { get; set; }
        public string acto { get; set; }
        public string duracion { get; set; }
        public string secuencia { get; set; }
        public string aplicacion { get; set; }
    }
}
