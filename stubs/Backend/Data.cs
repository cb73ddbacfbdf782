// Stand-in for the app's four servers (appointments, favourites, identity, push): the shapes of
// the seed data file (data.json) and the records kept in memory.
using System;
using System.Collections.Generic;

namespace Backend
{
    public class SeedData
    {
        public VersionData Version { get; set; }
        // Patient-facing texts of the patient data reply, per language ("es", "en").
        public Dictionary<string, Mensajes> Mensajes { get; set; }
        public List<CentroData> Centros { get; set; }
        public List<AgendaData> Agendas { get; set; }
        public List<PacienteData> Pacientes { get; set; }
        public List<CitaSeed> Citas { get; set; }
        // Owner file number -> favourites' file numbers, in the order they were added.
        public Dictionary<string, List<string>> Favoritos { get; set; }
        public List<Dispositivo> Dispositivos { get; set; }
    }

    // E1 answers "<app>_<android>_<ios>".
    public class VersionData
    {
        public string App { get; set; }
        public string Android { get; set; }
        public string Ios { get; set; }
    }

    public class Mensajes
    {
        public string NoAgendaVacunacionCovid { get; set; }
        public string CitaTelefonica { get; set; }
        public string NoTelefonica { get; set; }
        public string NoPresencial { get; set; }
        public string SinAgenda { get; set; }
        public string Reparto { get; set; }
    }

    public class CentroData
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string Direccion { get; set; }
        public string CodigoPostal { get; set; }
        public string Poblacion { get; set; }
        public string Telefono { get; set; }
        public string Mensaje { get; set; }
        public string CodigoMunicipio { get; set; }
    }

    public class AgendaData
    {
        public string Codigo { get; set; }
        public string Centro { get; set; }
        public string CodigoTipoProfesional { get; set; }
        public string CodigoProfesional { get; set; }
        public string Responsable { get; set; }
        public string Descripcion { get; set; }
        public string TipoDes { get; set; }
        public bool Reparto { get; set; }
        public Calendario Calendario { get; set; }
    }

    // Working days (1 = Monday .. 7 = Sunday), how many days ahead from today can be booked,
    // and the in-person and phone blocks; a missing block means the agenda has no such slots
    // (its flag is then "N").
    public class Calendario
    {
        public List<int> Dias { get; set; }
        public int Horizonte { get; set; }
        public Bloque Presencial { get; set; }
        public Bloque Telefonica { get; set; }
    }

    // Slots of "duracion" minutes in each "HH:mm-HH:mm" range (end exclusive).
    public class Bloque
    {
        public string Codigo { get; set; }
        public string Acto { get; set; }
        public int Duracion { get; set; }
        public List<string> Tramos { get; set; }
    }

    public class PacienteData
    {
        public string Cip { get; set; }
        public string Cvv { get; set; }
        public string Nombre { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string NumeroExpediente { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroSS { get; set; }
        public string Telefono { get; set; }
        public List<CentroPaciente> Centros { get; set; }
    }

    // A patient's centre and its agendas, keyed by the reply's names (agendaMedicina, ...).
    public class CentroPaciente
    {
        public string Centro { get; set; }
        public Dictionary<string, string> Agendas { get; set; }
    }

    // A booked appointment in the seed: on the given working day of its agenda after today
    // (1 = the first one after today), so it stays in the future.
    public class CitaSeed
    {
        public string Codigo { get; set; }
        public string Expediente { get; set; }
        public string Agenda { get; set; }
        public int DiaHabil { get; set; }
        public string Hora { get; set; }
        public bool Telefonica { get; set; }
        public string Telefono { get; set; }
        public bool SePuedeModificar { get; set; } = true;
        public bool SePuedeBorrar { get; set; } = true;
        public string Origen { get; set; }
        public string Observaciones { get; set; }
    }

    public class Cita
    {
        public string Codigo { get; set; }
        public string Expediente { get; set; }
        public string AgendaOrigen { get; set; }
        public string CentroOrigen { get; set; }
        public string AgendaDestino { get; set; }
        public string CentroDestino { get; set; }
        public DateTime Fecha { get; set; }
        public string Hora { get; set; }
        public bool Telefonica { get; set; }
        public string Telefono { get; set; }
        public bool SePuedeModificar { get; set; }
        public bool SePuedeBorrar { get; set; }
        public string Origen { get; set; }
        public string Observaciones { get; set; }
        public string Bloque { get; set; }
        public string Acto { get; set; }
        public string Duracion { get; set; }
        public bool Reparto { get; set; }
    }

    // A push registration as the app sends it.
    public class Dispositivo
    {
        public string Usuario { get; set; }
        public string IdDispositivo { get; set; }
        public string IdApp { get; set; }
        public string Idioma { get; set; }
        public string TipoDispositivo { get; set; }
        public string TipoUsuario { get; set; }
        public string ZonaHoraria { get; set; }
    }
}
