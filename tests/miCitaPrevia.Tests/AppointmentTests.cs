using System;
using System.Globalization;
using System.Linq;
using Backend;
using Xunit;

namespace miCitaPrevia.Tests
{
    /// <summary>
    /// A patient's services (ServicesView): administrative data, future appointments, booking,
    /// changing and cancelling an appointment and changing its phone, against the backend.
    /// Ana (one centre) is the owner; her seed appointments are 1001 (MED01, in person, 2nd working
    /// day 09:20) and 1002 (ENF01, by phone, 600111222).
    /// </summary>
    public class AppointmentTests
    {
        /// <summary>
        /// Spanish culture, so day and month names match the app's text; for example, a Monday is
        /// written "lunes".
        /// </summary>
        static readonly CultureInfo Es = new CultureInfo("es-ES");

        // Ana as owner, then the other favourites given as CIP/CVV pairs.
        static AppSession Open(params string[] others)
        {
            var app = new AppSession();
            app.Start();
            // Ana goes in first, by her CIP and CVV, before any of the extra patients.
            app.Do("tap Añadir favorito", "type 3 RUGI850352A11111", "type 6 123456");
            // others is read in pairs, CIP at i and CVV at i + 1. Open("GISA620758D44444",
            // "333444") runs the loop once, while an odd count would make others[i + 1] go out of
            // range.
            for (int i = 0; i < others.Length; i += 2)
                app.Do("tap Añadir favorito", "type 3 " + others[i], "type 6 " + others[i + 1]);
            return app;
        }

        // The n-th weekday (Monday to Friday) after today.
        static DateTime Weekday(int n)
        {
            // Counts only Monday to Friday. If today is Friday, Weekday(1) is the next Monday and
            // Weekday(2) the Tuesday. With n = 0 the loop is skipped and today comes back, even on
            // a weekend.
            DateTime day = DateTime.Today;
            while (n > 0)
            {
                day = day.AddDays(1);
                if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday) n--;
            }
            return day;
        }

        // A date as the booking wizard lists it.
        static string Listed(DateTime day) => day.ToString("dddd, dd MMMM yyyy", Es);

        // Books the hours of an agenda on a day for another patient, as other users would.
        static void Occupy(AppSession app, string agenda, DateTime day, params string[] hours)
        {
            // The lock is held while Citas changes, as every Store access in these tests does,
            // since the backend keeps serving requests during the test.
            lock (app.Store.Sync)
            {
                // Codigo is "9" followed by the current count, so with 5 appointments the hours
                // get "95", "96" and so on. Each hour is booked under expediente 900004, the one
                // the phone-booking test checks for Carmen.
                foreach (string hora in hours)
                    app.Store.Citas.Add(new Cita
                    {
                        Codigo = "9" + app.Store.Citas.Count, Expediente = "900004", AgendaOrigen = agenda, AgendaDestino = agenda,
                        CentroOrigen = "C01", CentroDestino = "C01", Fecha = day, Hora = hora, Telefono = "", Origen = "C", Observaciones = ""
                    });
            }
        }

        [Fact]
        public void AdministrativeDataShowsTheCentreItsStaffAndCalls012()
        {
            using var app = Open();
            app.Do("tap Ana");
            string screen = app.Do("tap Datos administrativos");
            Assert.Contains("Centro de Salud Norte / Calle Mayor 12 / 46001-Villanueva", screen);
            Assert.Contains("Dra. Elena Torres", screen);
            Assert.Contains("Pablo Núñez", screen);

            // PhoneDialer here only prints, so the dial can be checked only as the "[phone] dial"
            // line in Output.
            app.Do("tap f879");
            Assert.Contains("[phone] dial 012", app.Output.ToString());
        }

        [Fact]
        public void FutureAppointmentsShowAsCardsAndPullReloadsThem()
        {
            using var app = Open();
            app.Do("tap Ana");
            string screen = app.Do("tap Ver próximas citas");
            // "D" is the long date format, so this is the card of 1001, two working days ahead at
            // 09:20.
            Assert.Contains(Weekday(2).ToString("D", Es) + " | 09:20 | Tipo: MEDICINA DE FAMILIA", screen);
            Assert.Contains("Lugar: TELÉFONO / (600111222) | Observaciones: Tenga a mano su último informe.", screen);
            Assert.Contains("[analytics] CitasFuturas", app.Output.ToString());

            // 1001 is removed straight from the store and not through the app. The card then
            // disappearing proves that pull fetches the list again instead of keeping the loaded
            // cards.
            lock (app.Store.Sync)
                app.Store.Citas.RemoveAll(c => c.Codigo == "1001");
            screen = app.Do("pull");
            Assert.DoesNotContain("09:20", screen);
            // The other appointment, at 11:15, is still listed.
            Assert.Contains("11:15", screen);
        }

        [Fact]
        public void BookingByPhoneTheFirstTimeShowsTheNoticeThenAsksForTheMissingPhone()
        {
            // Carmen has no phone: the notice, the phone entry, then the wizard, which must still
            // book a new appointment (the "Codigo" handed on through both screens).
            using var app = Open("GISA620758D44444", "333444");
            app.Do("tap Carmen", "tap Medicina");
            Assert.Contains("== Cita telefónica ==", app.Do("tap Cita telefónica"));
            Assert.Contains("entry: \"Teléfono de contacto\"", app.Do("tap Continuar"));

            // Moves on from the first weekday to the next Monday, Wednesday or Friday, the dates
            // this test expects the wizard to list. For example, if Weekday(1) is a Tuesday, day
            // becomes that week's Wednesday.
            DateTime day = Weekday(1);
            while (day.DayOfWeek != DayOfWeek.Monday && day.DayOfWeek != DayOfWeek.Wednesday && day.DayOfWeek != DayOfWeek.Friday)
                day = day.AddDays(1);
            // Typing the phone goes straight on to the wizard, whose date list must hold that day.
            Assert.Contains(Listed(day), app.Do("type 2 666777888"));
            app.Do("tap " + Listed(day), "tap Siguiente", "tap 18:10");
            string screen = app.Do("tap Siguiente");
            Assert.Contains("Teléfono de contacto\n666777888", screen);

            screen = app.Do("tap Confirmar cita");
            Assert.Contains("Cita telefónica registrada el " + day.ToString("dd/MM/yyyy") + " a las 18:10. Le llamarán al 666777888.", screen);
            Assert.Contains("[analytics] CitaMedicaTelefonica", app.Output.ToString());
            // The store is checked as well as the screen: the booking belongs to 900004, is a
            // phone appointment and carries the number typed on the phone screen.
            lock (app.Store.Sync)
                Assert.Contains(app.Store.Citas, c => c.Expediente == "900004" && c.Fecha == day && c.Hora == "18:10" && c.Telefonica && c.Telefono == "666777888");
        }

        [Fact]
        public void ChangingAnAppointmentFromTheListReplacesIt()
        {
            using var app = Open();
            app.Do("tap Ana", "tap Ver próximas citas", "tap 3");
            // Weekday(3) is one working day after 1001's Weekday(2), so the confirmation shows the
            // current and the new date as different days.
            DateTime day = Weekday(3);
            Assert.Contains(Listed(day), app.Do("tap Cita presencial"));
            app.Do("tap " + Listed(day), "tap Siguiente", "tap 09:10");
            string screen = app.Do("tap Siguiente");
            // The confirmation lists the current appointment and then the new one, each as its
            // listed date and then its hour.
            Assert.Contains("Cita actual\n" + Listed(Weekday(2)) + "\n09:20\nNueva cita\n" + Listed(day) + "\n09:10", screen);

            Assert.Contains("Cita registrada el " + day.ToString("dd/MM/yyyy") + " a las 09:10", app.Do("tap Confirmar cita"));
            screen = app.Do("tap Finalizar");
            Assert.Contains(day.ToString("D", Es) + " | 09:10 | Tipo: MEDICINA DE FAMILIA", screen);
            Assert.DoesNotContain("09:20", screen);
            // The change replaces 1001 instead of adding a second appointment beside it.
            lock (app.Store.Sync)
                Assert.DoesNotContain(app.Store.Citas, c => c.Codigo == "1001");
        }

        [Fact]
        public void CancellingAnAppointmentRemovesItFromTheList()
        {
            using var app = Open();
            app.Do("tap Ana", "tap Ver próximas citas");
            // The cancel asks for confirmation first; only Aceptar sends it.
            Assert.Contains("¿Desea anular la cita?", app.Do("tap 4"));
            string screen = app.Do("tap Aceptar");
            Assert.DoesNotContain("09:20", screen);
            Assert.Contains("11:15", screen);
            Assert.Contains("[analytics] EliminarCita", app.Output.ToString());
            lock (app.Store.Sync)
                Assert.DoesNotContain(app.Store.Citas, c => c.Codigo == "1001");
        }

        [Fact]
        public void ChangingThePhoneOfAPhoneAppointmentTakesNineDigits()
        {
            using var app = Open();
            app.Do("tap Ana", "tap Ver próximas citas");
            Assert.Contains("\"Teléfono de contacto\": 600111222", app.Do("tap Cambiar el teléfono"));
            // "612-34-56" is refused here, and "61234" (five digits) just below. Only a nine-digit
            // number such as 612345678 is taken.
            app.Do("type 2 612-34-56");
            Assert.Contains("Teléfono no válido", app.Do("tap Continuar"));
            Assert.Contains("Teléfono no válido", app.Do("type 2 61234", "tap Continuar"));

            // A valid number is saved as soon as it is typed, with no Continuar tap, and the card
            // shows it at once.
            string screen = app.Do("type 2 612345678");
            Assert.Contains("Lugar: TELÉFONO / (612345678)", screen);
            lock (app.Store.Sync)
                Assert.Equal("612345678", app.Store.Citas.Single(c => c.Codigo == "1002").Telefono);

            // A non-success status from the server is an error, not a change (the list's reloads
            // fail beside it, each with its own alert).
            app.Do("tap Cambiar el teléfono");
            // Unserve points UrlServicesWebSetting at a path the backend answers with 404, so the
            // next phone change gets NotFound.
            app.Unserve("UrlServicesWebSetting");
            // The three Aceptar taps close the error alerts, one for each failed request.
            app.Do("type 2 698765432", "tap Aceptar", "tap Aceptar", "tap Aceptar");
            Assert.Contains("Se ha producido un error NotFound", app.Output.ToString());
            // The stored number is still the earlier 612345678.
            lock (app.Store.Sync)
                Assert.Equal("612345678", app.Store.Citas.Single(c => c.Codigo == "1002").Telefono);
        }

        [Fact]
        public void ServiceOptionsOfferOnlyTheChannelsTheAgendaTakes()
        {
            using var app = Open();
            app.Do("tap Ana", "tap Trabajo social");
            // For Trabajo social the in-person button is shown but answered with an alert, and
            // Aceptar goes back to the service list.
            Assert.Contains("Esta agenda no admite citas presenciales.", app.Do("tap Cita presencial"));
            Assert.Contains("== Servicios ==", app.Do("tap Aceptar"));

            app.Do("tap Odontología");
            Assert.Contains("Esta agenda no admite citas telefónicas.", app.Do("tap Cita telefónica"));
            // For Odontología, Aceptar after the refusal stays on the service's options, which
            // still offer Cita presencial, so back is needed to leave.
            Assert.Contains("Cita presencial", app.Do("tap Aceptar"));
            app.Do("back");

            // Vacunación and servTrans show only the channel they take, so the other button is
            // missing rather than refused.
            string screen = app.Do("tap Vacunación");
            Assert.Contains("Cita presencial", screen);
            Assert.DoesNotContain("Cita telefónica", screen);
            app.Do("back");
            screen = app.Do("tap servTrans");
            Assert.Contains("Cita telefónica", screen);
            Assert.DoesNotContain("Cita presencial", screen);
        }

        [Fact]
        public void BookingAServiceThatHasChangeableAppointmentsLeadsToChangingThem()
        {
            using var app = Open();
            app.Do("tap Ana", "tap Medicina");
            // Ana's existing Medicina appointment turns the booking into a change, and Cancelar
            // returns to the services.
            Assert.Contains("Va a modificar su cita. ¿Desea continuar?", app.Do("tap Cita presencial"));
            Assert.Contains("== Servicios ==", app.Do("tap Cancelar"));

            // Goes through the change wizard up to the confirm step, picking Weekday(3) at 09:30.
            app.Do("tap Medicina", "tap Cita presencial", "tap Aceptar", "tap " + Listed(Weekday(3)), "tap Siguiente", "tap 09:30");
            Assert.Contains("Cita actual\n" + Listed(Weekday(2)) + "\n09:20", app.Do("tap Siguiente"));
            lock (app.Store.Sync)
            {
                // While the wizard is open, a second changeable appointment, 2001, is added. It is
                // copied from 1001's agendas and centres and set on Weekday(3) at 09:40.
                Cita c = app.Store.Citas.Single(x => x.Codigo == "1001");
                app.Store.Citas.Add(new Cita
                {
                    Codigo = "2001", Expediente = c.Expediente, AgendaOrigen = c.AgendaOrigen, AgendaDestino = c.AgendaDestino, CentroOrigen = c.CentroOrigen,
                    CentroDestino = c.CentroDestino, Fecha = Weekday(3), Hora = "09:40", Telefono = "", Origen = "C", Observaciones = "", SePuedeModificar = true, SePuedeBorrar = true
                });
            }

            // Two changeable appointments of the service: the list of appointments instead.
            app.Do("tap Cancelar", "tap Medicina");
            // With two changeable appointments of the service, booking offers the appointment list
            // instead of a change.
            Assert.Contains("Tiene dos citas modificables para el mismo servicio", app.Do("tap Cita presencial"));
            string screen = app.Do("tap Aceptar");
            Assert.Contains("== Próximas citas ==", screen);
            Assert.Contains("09:40", screen);
        }

        [Fact]
        public void TheWizardNeedsADateAndAnHourAndShowsTheServersRefusals()
        {
            // Luis at Centro de Salud Norte: MED02, in person 10:00-12:00 every weekday.
            using var app = Open("MAPE780614B22222", "654321");
            app.Do("tap Luis", "tap Centro de Salud Norte", "tap Medicina");
            string screen = app.Do("tap Cita presencial");
            Assert.Contains("Seleccione una fecha", app.Do("tap Siguiente"));
            app.Do("tap Aceptar");

            // Load more: the dates after the last one shown, once each.
            string last = screen.Split('\n').Last(l => l.Contains("item: ")).Split("item: ")[1];
            DateTime next = DateTime.ParseExact(last, "dddd, dd MMMM yyyy", Es).AddDays(1);
            while (next.DayOfWeek == DayOfWeek.Saturday || next.DayOfWeek == DayOfWeek.Sunday)
                next = next.AddDays(1);
            screen = app.Do("tap Más fechas");
            Assert.Contains(Listed(next), screen);
            // The last date appears once only, so Más fechas adds only later dates.
            Assert.Single(screen.Split('\n'), l => l.EndsWith(last));

            // A day taken meanwhile: E11 answers under "err".
            DateTime full = Weekday(3);
            // Twelve bookings fill 10:00 to 11:50 in ten-minute steps, the whole of MED02's
            // 10:00-12:00 range, so that day has no free hour left.
            Occupy(app, "MED02", full, "10:00", "10:10", "10:20", "10:30", "10:40", "10:50", "11:00", "11:10", "11:20", "11:30", "11:40", "11:50");
            app.Do("tap " + Listed(full));
            Assert.Contains("No quedan horas libres ese día.", app.Do("tap Siguiente"));
            // Aceptar closes the alert, and Anterior goes back to the date list.
            app.Do("tap Aceptar", "tap Anterior");

            DateTime day = Weekday(4);
            app.Do("tap " + Listed(day), "tap Siguiente");
            // Siguiente with a date but no hour is refused in the same way as with no date.
            Assert.Contains("Seleccione una hora", app.Do("tap Siguiente"));
            app.Do("tap Aceptar", "tap 11:00", "tap Siguiente");

            // The hour taken before confirming: the refusal, and confirm stays.
            Occupy(app, "MED02", day, "11:00");
            Assert.Contains("La hora elegida ya no está libre.", app.Do("tap Confirmar cita"));
            // After Aceptar the confirm step is still shown, so the refusal does not leave the
            // wizard.
            Assert.Contains("Confirmar cita", app.Do("tap Aceptar"));
        }

        [Fact]
        public void ChangingThePhoneOnTheConfirmationStepShowsAndBooksTheNewPhone()
        {
            using var app = Open();
            app.Do("tap Ana", "tap Trabajo social", "tap Cita telefónica", "tap Continuar");
            DateTime day = Weekday(1);
            // Moves on to the next Monday or Wednesday from the first weekday, the days this test
            // expects TS01 to offer.
            while (day.DayOfWeek != DayOfWeek.Monday && day.DayOfWeek != DayOfWeek.Wednesday)
                day = day.AddDays(1);
            app.Do("tap " + Listed(day), "tap Siguiente", "tap 09:20", "tap Siguiente", "tap Cambiar teléfono");

            // Typing the new phone returns to the summary, which shows the new number.
            Assert.Contains("Teléfono de contacto\n699888777", app.Do("type 2 699888777"));
            Assert.Contains("Le llamarán al 699888777.", app.Do("tap Confirmar cita"));
            // The booking is stored on agenda TS01 with the new number, not the patient's saved
            // one.
            lock (app.Store.Sync)
                Assert.Contains(app.Store.Citas, c => c.AgendaDestino == "TS01" && c.Telefono == "699888777");
        }

        [Fact]
        public void TheListShowsARefusedCancelAndAnAppointmentNoServiceMatches()
        {
            using var app = Open();
            lock (app.Store.Sync)
            {
                // 2001 is a phone appointment on TRC01, added under expediente 900001 before the
                // list loads, so that it shows on the list Ana opens.
                app.Store.Citas.Add(new Cita
                {
                    Codigo = "2001", Expediente = "900001", AgendaOrigen = "TRC01", AgendaDestino = "TRC01", CentroOrigen = "C01", CentroDestino = "C01",
                    Fecha = Weekday(3), Hora = "09:40", Telefonica = true, Telefono = "600111222", Origen = "C", Observaciones = "", SePuedeModificar = true, SePuedeBorrar = true
                });
            }
            app.Do("tap Ana", "tap Ver próximas citas");
            // The server no longer lets the card's appointment be cancelled.
            lock (app.Store.Sync)
                app.Store.Citas.Single(c => c.Codigo == "1001").SePuedeBorrar = false;
            Assert.Contains("Esta cita no se puede anular.", app.Do("tap 4", "tap Aceptar"));
            // After the refusal, 09:20 is still listed.
            Assert.Contains("09:20", app.Do("tap Aceptar"));

            // Patient transport is matched by no agenda list.
            app.Do("tap 6");
            Assert.Contains("Ninguna cita coincide con el centro seleccionado", app.Do("tap Cita telefónica"));
        }
    }
}
