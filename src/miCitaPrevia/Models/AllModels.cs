/*
 * Holds plain data classes: most mirror JSON replies that Newtonsoft.Json fills through the names
 * in their JsonProperty attributes, and the rest are view or request shapes with no attributes.
 * Replies mostly follow one envelope, an error object beside a "datos" payload, and the error
 * usually holds codigo and descripcion strings. FavModel is the only class with logic: it derives
 * a display name, initials, an accessible label and a color from its fields, Settings and
 * AppResources. Properties without attributes are filled only from JSON keys matching their own
 * names, or by code that sets them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Prism.Navigation;
using miCitaPrevia.Helpers;
using miCitaPrevia.Resx;
using Xamarin.Forms;

namespace miCitaPrevia.Models
{
    /// <summary>
    /// This calendar entry shape has no JSON mapping, and nothing checks that StartTime comes
    /// before EndTime.
    /// </summary>
    public class Appointment
    {

        public DateTime StartTime { get; set; }
        public Color Color { get; set; }
        public DateTime EndTime { get; set; }
        public string Subject { get; set; }
    }

    /// <summary>
    /// This is the reply to a phone-number change: Datos.resultado carries the outcome and Error
    /// the failure details. Both types are nested, so outside this class they are named
    /// ChangeTlf.DatosCT and ChangeTlf.ErrorCT.
    /// </summary>
    public class ChangeTlf
    {
        [JsonProperty("error")]
        public ErrorCT Error { get; set; }

        [JsonProperty("datos")]
        public DatosCT Datos { get; set; }

        public class DatosCT
        {
            public bool resultado { get; set; }
        }

        public class ErrorCT
        {
            public string codigo { get; set; }
            public string descripcion { get; set; }
        }
    }

    /// <summary>
    /// This is the reply to saving an appointment: DatosCG returns a secuencia string and a
    /// mensaje, and ErrorCG the failure details.
    /// </summary>
    public class CitaGrabada
    {
        [JsonProperty("error")]
        public ErrorCG ErrorCG { get; set; }

        [JsonProperty("datos")]
        public DatosCG DatosCG { get; set; }
    }
    public class DatosCG
    {
        public string secuencia { get; set; }
        public string mensaje { get; set; }
    }
    public class ErrorCG
    {
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }

    /// <summary>
    /// Here the "error" key maps to a plain string, whereas the other envelopes map it to an
    /// object.
    /// </summary>
    public class CitasFutDetail
    {
        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// This nested DatosCF holds a single CitaCF under "cita", while the namespace-level
        /// DatosCF used by CitasFut maps the same key to a list. Inside CitasFutDetail, the short
        /// name DatosCF means this nested type.
        /// </summary>
        public class DatosCF
        {
            [JsonProperty("cita")]
            public CitaCF Cita { get; set; }

        }

        /// <summary>
        /// Describes one appointment. The date and time arrive as strings (fecha, hora) and are not
        /// parsed here. Both CitasFutDetail.DatosCF and the top-level DatosCF reuse this type.
        /// </summary>
        public class CitaCF
        {
            [JsonProperty("agendaDescripcion")]
            public string AgendaDescripcion { get; set; }
            [JsonProperty("codigo")]
            public string Codigo { get; set; }
            [JsonProperty("hora")]
            public string Hora { get; set; }
            [JsonProperty("lugar")]
            public string Lugar { get; set; }
            [JsonProperty("agendaOrigenCita")]
            public AgendaOrigenCitaCF AgendaOrigenCita { get; set; }
            [JsonProperty("codigoProfesional")]
            public string CodigoProfesional { get; set; }
            [JsonProperty("origen")]
            public string Origen { get; set; }
            /// <summary>
            /// SePuedeModificar and SePuedeBorrar come from the server as booleans; a missing key
            /// leaves them false.
            /// </summary>
            [JsonProperty("sePuedeModificar")]
            public bool SePuedeModificar { get; set; }
            [JsonProperty("centroNombre")]
            public string CentroNombre { get; set; }
            [JsonProperty("fecha")]
            public string Fecha { get; set; }
            [JsonProperty("agendaCod")]
            public string AgendaCod { get; set; }
            [JsonProperty("centroCod")]
            public string CentroCod { get; set; }
            [JsonProperty("isReparto")]
            public bool IsReparto { get; set; }
            [JsonProperty("agendaTipoDes")]
            public string AgendaTipoDes { get; set; }
            [JsonProperty("sePuedeBorrar")]
            public bool SePuedeBorrar { get; set; }
            [JsonProperty("telefono")]
            public string Telefono { get; set; }
            [JsonProperty("agendaObservacionesTicket")]
            public string AgendaObservacionesTicket { get; set; }



            /// <summary>
            /// These two have no attribute, so they stay false unless the JSON carries keys with
            /// these names or code sets them.
            /// </summary>
            public bool IsTelefonica { get; set; }

            public bool IsObservacion { get; set; }
        }

        /// <summary>
        /// AgendaTelefonica and AgendaPresencial arrive as strings, not booleans, so any test on
        /// them compares text.
        /// </summary>
        public class AgendaOrigenCitaCF
        {
            [JsonProperty("codigoAgenda")]
            public string CodigoAgenda { get; set; }
            [JsonProperty("agendaTelefonica")]
            public string AgendaTelefonica { get; set; }
            [JsonProperty("codigoProfesional")]
            public string CodigoProfesional { get; set; }
            [JsonProperty("agendaPresencial")]
            public string AgendaPresencial { get; set; }
            [JsonProperty("codigoCentro")]
            public string CodigoCentro { get; set; }
        }
    }

    /// <summary>
    /// This is the upcoming-appointments reply. Its DatosCF resolves to the namespace-level type,
    /// not to CitasFutDetail.DatosCF.
    /// </summary>
    public class CitasFut
    {
        [JsonProperty("error")]
        public ErrorCF ErrorCF { get; set; }

        [JsonProperty("datos")]
        public DatosCF DatosCF { get; set; }
    }
    /// <summary>
    /// A missing "cita" key leaves the list null, while an empty JSON array gives an empty list.
    /// </summary>
    public class DatosCF
    {
        [JsonProperty("cita")]
        public List<CitasFutDetail.CitaCF> CitaCF { get; set; }

    }
    public class ErrorCF
    {
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }

    /// <summary>
    /// ErrorCodeSW, ErrorSWModel, ErrorCF, ErrorFL, ErrorHL, ErrorCG and Error have the same two
    /// fields but are separate types, so one cannot be assigned to another.
    /// </summary>
    public class ErrorCodeSW
    {
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }


    public class ErrorSWModel
    {
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }


    public class FavModel
    {
        [JsonProperty("cip")]
        public string CIP { get; set; }

        [JsonProperty("nombre")]
        public string nombre { get; set; }

        [JsonProperty("apellido1")]
        public string apellido1 { get; set; }

        [JsonProperty("apellido2")]
        public string apellido2 { get; set; }

        [JsonProperty("expedienteFavorito")]
        public string expedienteFavorito { get; set; }

        /// <summary>
        /// Joins the trimmed name parts with single spaces, and empty parts still add their
        /// separator: nombre "Abc", apellido1 "Def" and apellido2 "" give "Abc Def " with a
        /// trailing space. A null part throws NullReferenceException here.
        /// </summary>
        public string Nombre
        {
            get
            {
                return nombre.Trim() + " " + apellido1.Trim() + " " + apellido2.Trim();
            }
        }

        /// <summary>
        /// Compares expedienteFavorito with Settings.NFavsExpePropietario by string equality; a
        /// match returns the first hex color and any other value returns the second.
        /// </summary>
        public string FavColor
        {
            get
            {
                if (expedienteFavorito == Settings.NFavsExpePropietario)
                {
                    return "#FFB300";
                }
                else
                {
                    return "#115C92";
                }
            }
        }

        /// <summary>
        /// Nombre is evaluated before ComposeIniciales runs, so a null name part throws here
        /// instead of reaching that method's catch.
        /// </summary>
        public string Iniciales
        {
            get
            {
                return ComposeIniciales(Nombre);
            }
        }

        /// <summary>
        /// Builds the same trimmed name as Nombre, then a newline and the localized SwipeMenu text;
        /// a null name part throws here as well.
        /// </summary>
        public string NombreAccesible
        {
            get
            {
                return (nombre.Trim() + " " + apellido1.Trim() + " " + apellido2.Trim() + Environment.NewLine + AppResources.SwipeMenu);
            }
        }

        /// <summary>
        /// Takes the first character of the first word plus the upper-cased first character of the
        /// second word, so "Abc Def Ghi" gives "AD" and "abc def" gives "aD". The parameter hides
        /// the nombre property, but the split reads the Nombre property again, which holds the same
        /// text when called from Iniciales.
        /// </summary>
        private string ComposeIniciales(string nombre)
        {
            string iniciales = string.Empty;

            try
            {
                if (nombre.Trim().Length > 0)
                {
                    string[] nombreCompleto = Nombre.Split(' ');
                    //Nombre + apellido
                    if (nombreCompleto.Length > 1)
                    {
                        string apellido = nombreCompleto[1];

                        if (apellido.Trim().Length > 0)
                        {
                            apellido = apellido.Substring(0, 1).ToUpper();
                        }
                        else
                        {
                            // When the second word is empty (blank apellido1), this falls back to
                            // the first word's second letter without upper-casing it: "Abc  "
                            // gives "Ab". A first word of two letters or fewer, like "Al", yields
                            // just "A".
                            apellido = "";
                            if (nombreCompleto[0].Length > 2)
                            {
                                apellido = nombreCompleto[0].Substring(1, 1);
                            }
                        }
                        iniciales = nombreCompleto[0].Substring(0, 1) + apellido;
                    }
                    //Nombre, solo
                    else
                    {
                        iniciales = nombre.Substring(0, 1);
                    }
                }
                return iniciales;
            }
            catch (Exception)
            {
                // Any exception yields an empty string. For example, a blank nombre with surnames
                // gives " Def Ghi"; its empty first word makes Substring(0, 1) throw, and control
                // lands here.
                return "";
            }
        }
    }


    /// <summary>
    /// In the favorites reply, datos is null when its key is absent, and informacion carries an
    /// optional server message.
    /// </summary>
    public class FavsModel
    {


        [JsonProperty("datos")]
        public List<FavModel> datos { get; set; }

        [JsonProperty("error")]
        public ErrorSWModel error { get; set; }

        [JsonProperty("informacion")]
        public InfoSWModel informacion { get; set; }
    }

    /// <summary>
    /// This is the free-dates reply: DatosFL may tell the caller to stop through CancelarOperacion
    /// and may carry Mensaje and Aviso texts.
    /// </summary>
    public class FechasLibres
    {

        [JsonProperty("error")]
        public ErrorFL ErrorFL { get; set; }

        [JsonProperty("datos")]
        public DatosFL DatosFL { get; set; }

    }

    public class DatosFL
    {
        /// <summary>
        /// A missing "fechas" key leaves this array null rather than empty.
        /// </summary>
        [JsonProperty("fechas")]
        public FechasList[] FechasLibres { get; set; }

        [JsonProperty("mensaje")]
        public string Mensaje { get; set; }

        [JsonProperty("cancelarOperacion")]
        public bool CancelarOperacion { get; set; }

        [JsonProperty("aviso")]
        public string Aviso { get; set; }
    }

    public class FechasList
    {
        [JsonProperty("fecha")]
        public string Fecha { get; set; }

        [JsonProperty("centro")]
        public string Centro { get; set; }

        [JsonProperty("agenda")]
        public string Agenda { get; set; }

        [JsonProperty("reparto")]
        public bool Reparto { get; set; }

        /// <summary>
        /// IsCheck has no attribute, so it starts false and changes only through code or a JSON key
        /// of the same name.
        /// </summary>
        public bool IsCheck { get; set; }
    }

    public class ErrorFL
    {
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }

    /// <summary>
    /// This is the free-hours reply; unlike the other envelopes, its error is read from the "err"
    /// key.
    /// </summary>
    public class HorasLibres
    {


        [JsonProperty("err")]
        public ErrorHL ErrorHL { get; set; }

        [JsonProperty("datos")]
        public DatosHL DatosHL { get; set; }

    }

    public class DatosHL
    {

        [JsonProperty("centroOrig")]
        public string centroOrig { get; set; }

        [JsonProperty("agendaNombre")]
        public string agendaNombre { get; set; }

        [JsonProperty("agendaOrig")]
        public string agendaOrig { get; set; }

        [JsonProperty("agenda")]
        public string agenda { get; set; }

        [JsonProperty("centroNombre")]
        public string centroNombre { get; set; }

        [JsonProperty("acto")]
        public string acto { get; set; }

        [JsonProperty("fecha")]
        public string fecha { get; set; }

        [JsonProperty("centro")]
        public string centro { get; set; }

        [JsonProperty("duracion")]
        public string duracion { get; set; }

        [JsonProperty("mensaje")]
        public string mensaje { get; set; }

        [JsonProperty("bloque")]
        public string bloque { get; set; }

        [JsonProperty("reparto")]
        public bool reparto { get; set; }


        /// <summary>
        /// The hours arrive as a list of strings; nothing here parses or orders them.
        /// </summary>
        [JsonProperty("horas")]
        public List<string> Horas { get; set; }

    }

    public class ErrorHL
    {
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }

    public class InfoSWModel
    {
        [JsonProperty("mensaje")]
        public string mensaje { get; set; }
    }

    /// <summary>
    /// Has no JSON attributes; its fields parallel DatosHL values such as duracion, bloque, acto
    /// and reparto.
    /// </summary>
    public class NewCitaModel
    {
        public string Hora { get; set; }
        public string Responsable { get; set; }
        public string ClassID { get; set; }
        public bool IsCheck { get; set; }
        public string Duracion { get; set; }
        public bool IsReparto { get; set; }
        public string AgendaNombre { get; set; }
        public string CentroDestino { get; set; }
        public string AgendaDestino { get; set; }
        public string Bloque { get; set; }
        public string Acto { get; set; }
    }

    public class PageTemplateModel
    {
        public string Pagina { get; set; }
    }

    /// <summary>
    /// This push payload for an upcoming appointment types every field as a string, including
    /// sepuedeborrar, so flags arrive as text.
    /// </summary>
    public class PushCitaFuturaAP
    {
        public string centro { get; set; }
        public string fecha { get; set; }
        public string hora { get; set; }
        public string profesional { get; set; }
        public string nomUsuario { get; set; }
        public string sepuedeborrar { get; set; }
        public string numExpediente { get; set; }
        public string codcita { get; set; }
        public string tipoCita { get; set; }
    }

    /// <summary>
    /// Without attributes, the lower-case and underscore property names are written as-is when
    /// serialized. registration_code and _format have defaults, so a new instance needs only
    /// device_id, token and development; development starts false.
    /// </summary>
    public class PushDeviceRegister
    {
        public string device_id { get; set; }
        public string token { get; set; }
        public bool development { get; set; }

        public string registration_code { get; set; } = "<PUSH_REGISTRATION_CODE>";
        public string _format { get; set; } = "json";
    }

    public class UserData
    {

        [JsonProperty("error")]
        public Error error { get; set; }

        [JsonProperty("datos")]
        public Datos datos { get; set; }
    }

    public class Datos
    {

        [JsonProperty("codigo")]
        public string Codigo { get; set; }

        [JsonProperty("numeroSS")]
        public string NumeroSs { get; set; }

        [JsonProperty("mensajeNoAgendaVacunacionCovid")]
        public string MensajeNoAgendaVacunacionCovid { get; set; }

        [JsonProperty("mensajeCitaTelefonica")]
        public string MensajeCitaTelefonica { get; set; }

        [JsonProperty("mensajeNoTelefonica")]
        public string MensajeNoTelefonica { get; set; }

        [JsonProperty("mensajeNoPresencial")]
        public string MensajeNoPresencial { get; set; }

        [JsonProperty("mensajeSinAgenda")]
        public string MensajeSinAgenda { get; set; }

        /// <summary>
        /// This property has no attribute, so the "centrosCIAS" array fills centrosCIAS by exact
        /// name, and this single CentrosCia stays null unless code sets it.
        /// </summary>
        public CentrosCia CentrosCias { get; set; }

        [JsonProperty("centrosCIAS")]
        public CentrosCia[] centrosCIAS { get; set; }

        [JsonProperty("numeroDocumento")]
        public string NumeroDocumento { get; set; }

        [JsonProperty("telefono")]
        public string Telefono { get; set; }

        [JsonProperty("numeroExpediente")]
        public string NumeroExpediente { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }
    }

    /// <summary>
    /// Describes one assigned centre, with one Agenda per service; each agenda is null when its key
    /// is missing.
    /// </summary>
    public class CentrosCia
    {

        [JsonProperty("nombreCentro")]
        public string NombreCentro { get; set; }

        [JsonProperty("agendaMedicina")]
        public Agenda AgendaMedicina { get; set; }

        [JsonProperty("agendaEnfermeria")]
        public Agenda AgendaEnfermeria { get; set; }

        [JsonProperty("agendaOdonto")]
        public Agenda AgendaOdonto { get; set; }

        [JsonProperty("agendaTrabSocial")]
        public Agenda AgendaTrabSocial { get; set; }

        [JsonProperty("agendaMatrona")]
        public Agenda AgendaMatrona { get; set; }

        [JsonProperty("agendaVacunacion")]
        public Agenda AgendaVacunacion { get; set; }

        [JsonProperty("agendaTranscan")]
        public Agenda AgendaTranscan { get; set; }

        [JsonProperty("codigoCentro")]
        public string CodigoCentro { get; set; }
    }

    public class Agenda
    {

        [JsonProperty("codigo")]
        public string Codigo { get; set; }

        [JsonProperty("codigoTipoProfesional")]
        public string CodigoTipoProfesional { get; set; }

        [JsonProperty("responsable")]
        public string Responsable { get; set; }

        [JsonProperty("centro")]
        public Centro Centro { get; set; }

        [JsonProperty("agendaTelefonica")]
        public string AgendaTelefonica { get; set; }

        [JsonProperty("agendaPresencial")]
        public string AgendaPresencial { get; set; }
    }
    public class Centro
    {

        [JsonProperty("codigo")]
        public string Codigo { get; set; }

        [JsonProperty("codigoPostal")]
        public string CodigoPostal { get; set; }

        [JsonProperty("direccion")]
        public string Direccion { get; set; }

        [JsonProperty("poblacion")]
        public string Poblacion { get; set; }

        [JsonProperty("mensaje")]
        public string Mensaje { get; set; }

        [JsonProperty("telefono")]
        public string Telefono { get; set; }

        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("codigoMunicipio")]
        public string CodigoMunicipio { get; set; }
    }

    public class Error
    {
        public string codigo { get; set; }
        public string descripcion { get; set; }
    }
    /// <summary>
    /// This version reply carries datos as a bare string, not an object.
    /// </summary>
    public class VersionAppSSGG
    {
        public ErrorCodeSW error { get; set; }

        public string datos { get; set; }
    }

    /// <summary>
    /// This verification reply has no attributes, so its JSON keys are matched to these property
    /// names.
    /// </summary>
    public class VerUsuTSIModel
    {
        public bool resultado { get; set; }
        public DatosTSI datos { get; set; }
        public InformacionTSI informacion { get; set; }
        public ErrorCodeSW error { get; set; }
    }

    public class DatosTSI
    {
        public string nif { get; set; }
        public string nExpediente { get; set; }
        public string sns { get; set; }
        public string token { get; set; }
    }

    public class InformacionTSI
    {
        public string mensaje { get; set; }
    }
}
