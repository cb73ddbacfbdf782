/*
 * Exercises the favourites screen end to end through an AppSession. Each test starts a fresh
 * session and drives it with Do, whose returned screen text the assertions search. Tests read or
 * edit the in-memory backend in Store only under Store.Sync. AddOwner stores the first favourite,
 * who becomes the owner. AddLuisAtTheBackend appends a second file to that owner's list behind the
 * app's back, then pulls so the screen shows it. Favourites snapshots the stored list so the tests
 * can check what the backend really kept after unlocking, adding, deleting, opening services and
 * handling pushes.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace miCitaPrevia.Tests
{
    /// <summary>
    /// The favourites screen: unlocking it, adding, refreshing, deleting and opening a favourite,
    /// and opening a push notification.
    /// </summary>
    public class FavoritesTests
    {
        /// <summary>
        /// Owner CIP; typed with the code 123456 it is accepted, and the helper comments and the
        /// assertions tie it to file 900001.
        /// </summary>
        const string Ana = "RUGI850352A11111";
        /// <summary>
        /// CIP of the second patient, file 900002, who appears as the second row once added or
        /// pulled.
        /// </summary>
        const string Luis = "MAPE780614B22222";

        // Ana (file 900001) added as the first favourite becomes the owner.
        static string AddOwner(AppSession app) => app.Do("tap Añadir favorito", "type 3 " + Ana, "type 6 123456");

        // Luis (900002) put in the owner's list at the backend, then the list pulled.
        static string AddLuisAtTheBackend(AppSession app)
        {
            // The owner's list is edited directly and bypasses the app, so only the following pull
            // makes it visible. The indexer throws if there is no owner yet, so AddOwner must run
            // first.
            lock (app.Store.Sync)
                app.Store.Favoritos["900001"].Add("900002");
            // The pull's result is the refreshed list, which callers search for the new member's
            // name.
            return app.Do("pull");
        }

        /// <summary>
        /// The copy is taken inside the lock so assertions compare a snapshot. A missing owner key
        /// (none added, refused or deleted) yields an empty list instead of throwing, which is what
        /// Assert.Empty relies on.
        /// </summary>
        static List<string> Favourites(AppSession app)
        {
            lock (app.Store.Sync)
                return app.Store.Favoritos.TryGetValue("900001", out var list) ? list.ToList() : new List<string>();
        }

        /// <summary>
        /// Builds one push step for an appointment reminder. The codcita value chooses which stored
        /// appointment a cancel targets. Per the tests, sepuedeborrar "1" offers Anular cita and
        /// "0" does not. Fields use '+' for spaces, and the card shows them with spaces, for
        /// example 20/05/2030 rendered as "lunes, 20 de mayo".
        /// </summary>
        static string AppointmentPush(string codcita, string sepuedeborrar) =>
            "push {\"tipoNotificacion\":\"citafuturaAP\",\"centro\":\"Centro+de+Salud+Norte\",\"fecha\":\"20/05/2030\","
            + "\"hora\":\"09:20\",\"profesional\":\"Dra.+Elena+Soto\",\"nomUsuario\":\"Ana+Ruiz+Gil\",\"sepuedeborrar\":\""
            + sepuedeborrar + "\",\"numExpediente\":\"900001\",\"codcita\":\"" + codcita + "\",\"tipoCita\":\"P\"}";

        [Fact]
        public void FingerprintGatesTheListAFailureOffersRetryAndResetForgetsTheOwner()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);
            // Row 7 of Opciones is the fingerprint switch, as SettingsTests confirms with "[7]
            // switch: on".
            app.Do("tap Opciones", "toggle 7", "tap Atrás");

            // Start restarts the app. With fingerprint on, the prompt appears before any list.
            Assert.Contains("[fingerprint]", app.Start());
            // Choice 2 fails the prompt: only Reintentar is offered, and neither the owner's row
            // nor the add button leaks through.
            string failed = app.Do("tap 2");
            Assert.Contains("button: Reintentar", failed);
            Assert.DoesNotContain("Ana Ruiz Gil", failed);
            Assert.DoesNotContain("Añadir favorito", failed);
            // Retrying shows the prompt again, and choice 1 succeeds and reveals the list.
            Assert.Contains("[fingerprint]", app.Do("tap Reintentar"));
            Assert.Contains("Ana Ruiz Gil", app.Do("tap 1"));

            app.Start();
            // Choice 3 on the prompt leads to the Desactivar huella digital option. That option
            // asks for confirmation with Restablecer acceso, and Cancelar goes back to the retry
            // screen.
            app.Do("tap 3");
            Assert.Contains("Restablecer acceso", app.Do("tap Desactivar huella digital"));
            Assert.Contains("button: Reintentar", app.Do("tap Cancelar"));
            // Accepting the reset forgets the owner: the list is empty, and the next start no
            // longer prompts.
            Assert.Contains("No tiene favoritos", app.Do("tap Desactivar huella digital", "tap Aceptar"));

            string start = app.Start();
            Assert.DoesNotContain("[fingerprint]", start);
            Assert.Contains("No tiene favoritos", start);
            Assert.Empty(app.Phone.Crashes);
        }

        [Fact]
        public void AForgottenPasswordIsRemovedWithTheOwnerWhoGetsTheListBackByAddingTheirCard()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);
            AddLuisAtTheBackend(app);
            // Field 3 and field 4 are the password and its confirmation. Both must match for the
            // password to be stored.
            app.Do("tap Opciones", "tap Asignar contraseña", "type 3 clave1", "type 4 clave1", "tap Atrás");

            string start = app.Start();
            Assert.Contains("Introduzca su contraseña", start);
            Assert.DoesNotContain("Ana Ruiz Gil", start);
            // Forgetting the password offers the same Restablecer acceso reset as the fingerprint
            // path. Accepting it empties the list on the phone.
            Assert.Contains("Restablecer acceso", app.Do("tap He olvidado la contraseña"));
            Assert.Contains("No tiene favoritos", app.Do("tap Aceptar"));

            start = app.Start();
            Assert.DoesNotContain("Introduzca su contraseña", start);
            Assert.Contains("No tiene favoritos", start);

            // Re-adding the owner's card brings back the whole backend list, including the member
            // the app never added itself, without any duplicate warning. The reset only cleared
            // the phone, and the store order stays 900001, 900002.
            string back = AddOwner(app);
            Assert.Contains("Ana Ruiz Gil | " + Ana, back);
            Assert.Contains("Luis Martín Pérez | " + Luis, back);
            Assert.DoesNotContain("ya está en su lista", back);
            Assert.Equal(new[] { "900001", "900002" }, Favourites(app));
        }

        [Fact]
        public void AddingTheFirstFavouriteMakesItTheOwner()
        {
            using var app = new AppSession();
            app.Start();
            // With no owner, the form asks for the owner's CIP rather than a favourite's.
            Assert.Contains("\"CIP del titular\"", app.Do("tap Añadir favorito"));
            app.Do("type 3 " + Ana);

            // Typing the 6-digit code completes the add with no further tap. The result is already
            // the list screen with a saved notice.
            string saved = app.Do("type 6 123456");
            Assert.Contains("== miCita Previa ==", saved);
            Assert.Contains("Ana Ruiz Gil | " + Ana, saved);
            Assert.Contains("Favorito guardado", saved);
            Assert.Equal(new[] { "900001" }, Favourites(app));
            // The device is registered for the new owner (AddFavtoOneSignalEvent).
            lock (app.Store.Sync)
                Assert.Equal("900001", app.Store.Dispositivos.Single().Usuario);
            Assert.Empty(app.Phone.Crashes);
        }

        [Fact]
        public void AFamilyMemberAddedByScanningTheCardJoinsTheOwnersList()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);

            // Once an owner exists, the same form labels the field as the favourite's CIP.
            Assert.Contains("\"CIP del favorito\"", app.Do("tap Añadir favorito"));
            Assert.Contains("[camera]", app.Do("tap Escanear"));
            // A scanned card fills the CIP field with the code read.
            Assert.Contains("\"CIP del favorito\": " + Luis, app.Do("scan " + Luis));
            string saved = app.Do("type 6 654321");
            Assert.Contains("Ana Ruiz Gil", saved);
            Assert.Contains("Luis Martín Pérez | " + Luis, saved);
            Assert.Equal(new[] { "900001", "900002" }, Favourites(app));
        }

        [Fact]
        public void AddingRefusesShortCodesAWrongCvvAnUnknownCipAndAMinorAsOwner()
        {
            using var app = new AppSession();
            app.Start();
            app.Do("tap Añadir favorito");
            // Choice 4 opens the CIP help, and Hecho returns to the form.
            Assert.Contains("¿Qué es el CIP?", app.Do("tap 4"));
            Assert.Contains("== Añadir favorito ==", app.Do("tap Hecho"));

            // The length checks stop it before the backend.
            string shortCip = app.Do("type 3 " + Ana.Substring(1), "type 6 123456");
            // A 15-character CIP is rejected inline with "!" and no alert, meaning the backend was
            // never called.
            Assert.Contains("! El CIP es obligatorio", shortCip);
            Assert.DoesNotContain("[alert]", shortCip);
            // A 5-digit code is likewise rejected before the backend.
            string shortCvv = app.Do("type 3 " + Ana, "type 6 12345");
            Assert.Contains("! El CSV es obligatorio", shortCvv);
            Assert.DoesNotContain("[alert]", shortCvv);

            // Field 3 still holds the full CIP from the previous step, so retyping only the code
            // submits. A wrong code brings the backend's alert.
            Assert.Contains("El código de verificación no corresponde a ese CIP.", app.Do("type 6 999999"));
            app.Do("tap Aceptar");
            Assert.Contains("No existe ningún paciente con ese CIP.", app.Do("type 3 XXXX000000000000", "type 6 123456"));
            app.Do("tap Aceptar");
            // Neither refusal stored anything, so there is still no owner key.
            Assert.Empty(Favourites(app));

            // A minor (born 2018) can't be the owner: none is stored.
            Assert.Contains("El titular no puede ser menor de edad.", app.Do("type 3 RULO180345C33333", "type 6 111222"));
            // 900003 is the minor's file; checking the key proves no list was created for them.
            lock (app.Store.Sync)
                Assert.False(app.Store.Favoritos.ContainsKey("900003"));
            Assert.Contains("No tiene favoritos", app.Do("tap Aceptar", "tap Atrás"));
            Assert.Contains("No tiene favoritos", app.Start());
        }

        [Fact]
        public void PullingReloadsTheListFromTheBackend()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);

            string pulled = AddLuisAtTheBackend(app);
            Assert.Contains("Luis Martín Pérez", pulled);
            // The refreshing indicator is gone once the pull's result is returned.
            Assert.DoesNotContain("(refreshing…)", pulled);
        }

        [Fact]
        public void DeletingAFamilyMemberThenTheOwnerEmptiesTheListAndForgetsTheOwner()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);
            AddLuisAtTheBackend(app);

            // Choice 6 is the delete control on the member's row, and choice 4 is the owner's.
            // Each opens a confirmation first.
            Assert.Contains("¿Desea borrar este favorito?", app.Do("tap 6"));
            Assert.Contains("Luis Martín Pérez", app.Do("tap Cancelar"));
            // Cancelar keeps the row; Aceptar removes it from both the screen and the store.
            Assert.DoesNotContain("Luis Martín Pérez", app.Do("tap 6", "tap Aceptar"));
            Assert.Equal(new[] { "900001" }, Favourites(app));
            // As the code does, deleting a family member also unregisters the device.
            lock (app.Store.Sync)
                Assert.Empty(app.Store.Dispositivos);

            // Deleting the owner warns that the whole list goes with them.
            Assert.Contains("Si borra al titular se borrarán todos los favoritos.", app.Do("tap 4"));
            Assert.Contains("No tiene favoritos", app.Do("tap Aceptar"));
            // The owner's key itself disappears from the store, not just its entries.
            lock (app.Store.Sync)
                Assert.False(app.Store.Favoritos.ContainsKey("900001"));
            Assert.Contains("No tiene favoritos", app.Start());
        }

        [Fact]
        public void ADeleteRefusedByTheBackendShowsItsMessageAndKeepsTheRow()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);
            AddLuisAtTheBackend(app);
            // The screen still shows the member, but the backend list no longer holds it, so the
            // delete is refused.
            lock (app.Store.Sync)
                app.Store.Favoritos["900001"].Remove("900002");

            Assert.Contains("Esa persona no está en su lista.", app.Do("tap 6", "tap Aceptar"));
            // Dismissing the refusal leaves the row on screen.
            Assert.Contains("Luis Martín Pérez", app.Do("tap Aceptar"));

            // A non-success status deletes nothing: the member, then the owner (the whole list).
            lock (app.Store.Sync)
                app.Store.Favoritos["900001"].Add("900002");
            // Unserve stops the favourites service from answering. Both the member and the owner
            // deletes then report the contact error, and neither the screen nor the store loses
            // anything.
            app.Unserve("UrlServicesWebFavs");
            Assert.Contains("No se ha podido contactar con el servicio", app.Do("tap 6", "tap Aceptar"));
            Assert.Contains("Luis Martín Pérez", app.Do("tap Aceptar"));
            Assert.Contains("No se ha podido contactar con el servicio", app.Do("tap 4", "tap Aceptar"));
            string kept = app.Do("tap Aceptar");
            Assert.Contains("Ana Ruiz Gil", kept);
            Assert.Contains("Luis Martín Pérez", kept);
            Assert.Equal(new[] { "900001", "900002" }, Favourites(app));
        }

        [Fact]
        public void TappingAFavouriteOpensItsServicesAskingForTheCentreWhenItHasSeveral()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);
            AddLuisAtTheBackend(app);

            // Tapping a row by name opens an action sheet of centres because this patient has more
            // than one. Cancelar returns to the list.
            string sheet = app.Do("tap Luis");
            Assert.Contains("[action sheet] Seleccione un centro", sheet);
            Assert.Contains("Consultorio Sur", sheet);
            Assert.Contains("== miCita Previa ==", app.Do("tap Cancelar"));

            string services = app.Do("tap Luis", "tap Consultorio Sur");
            Assert.Contains("== Servicios ==", services);
            Assert.Contains("Luis Martín Pérez", services);
            Assert.Contains("Consultorio Sur", services);

            // One centre: straight in.
            string ana = app.Do("back", "tap Ana");
            Assert.Contains("== Servicios ==", ana);
            Assert.Contains("Ana Ruiz Gil", ana);

            // The backend no longer knows the patient: its message, and the list stays.
            app.Do("back");
            // Removing the patient at the backend makes opening the row show the backend's
            // message. Accepting it returns to the list rather than crashing.
            lock (app.Store.Sync)
                app.Store.Pacientes.RemoveAll(p => p.Cip == Luis);
            Assert.Contains("No existe ningún paciente con ese CIP.", app.Do("tap Luis"));
            Assert.Contains("== miCita Previa ==", app.Do("tap Aceptar"));
            Assert.Empty(app.Phone.Crashes);
        }

        [Fact]
        public void AnAppointmentPushOpensItsCardAndCancelsTheAppointment()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);

            // An appointment push opens a Notificaciones card with the patient, centre, formatted
            // date and professional.
            string card = app.Do(AppointmentPush("1001", "1"));
            Assert.Contains("== Notificaciones ==", card);
            Assert.Contains("Ana Ruiz Gil", card);
            Assert.Contains("Cita presencial en:", card);
            Assert.Contains("Centro de Salud Norte", card);
            Assert.Contains("lunes, 20 de mayo a las", card);
            Assert.Contains("Dra. Elena Soto", card);

            Assert.Contains("¿Desea anular la cita?", app.Do("tap Anular cita"));
            string back = app.Do("tap Aceptar");
            // Confirming the cancel logs the analytics event, returns to the list and removes
            // appointment 1001 from the store.
            Assert.Contains("[analytics] EliminarCitaFromPush", back);
            Assert.Contains("== miCita Previa ==", back);
            lock (app.Store.Sync)
                Assert.DoesNotContain(app.Store.Citas, c => c.Codigo == "1001");
        }

        [Fact]
        public void AWebPushShowsThePageAndClosesBackToTheList()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);

            // A web push shows the page inside Notificaciones, and Cerrar returns to the list.
            string web = app.Do("push {\"tipoNotificacion\":\"web\",\"url\":\"https://www.example.org/aviso\"}");
            Assert.Contains("== Notificaciones ==", web);
            Assert.Contains("(web page: https://www.example.org/aviso)", web);
            Assert.Contains("Ana Ruiz Gil", app.Do("tap Cerrar"));

            // After the intro closes to a new list, a push opens one page, closed by one tap.
            app.Do("tap Opciones", "tap Notificaciones", "swipe left", "tap Cerrar");
            app.Do("push {\"tipoNotificacion\":\"web\",\"url\":\"https://www.example.org/otro\"}");
            Assert.Contains("Ana Ruiz Gil", app.Do("tap Cerrar"));
        }

        [Fact]
        public void OnlyKnownPushesOpenOnlyDeletableAppointmentsOfferCancelAndARefusalKeepsTheCard()
        {
            using var app = new AppSession();
            app.Start();
            AddOwner(app);

            // An unrecognised notification type opens nothing, and the list stays.
            Assert.Contains("== miCita Previa ==", app.Do("push {\"tipoNotificacion\":\"encuesta\"}"));

            // A non-deletable appointment shows as a reminder without the cancel button.
            string fixedOne = app.Do(AppointmentPush("1001", "0"));
            Assert.Contains("Recordatorio de cita", fixedOne);
            Assert.DoesNotContain("Anular cita", fixedOne);
            app.Do("tap Cerrar");

            // Cancelling unknown appointment 9999 brings the backend's refusal. Dismissing it
            // keeps the reminder card open.
            string refused = app.Do(AppointmentPush("9999", "1"), "tap Anular cita", "tap Aceptar");
            Assert.Contains("No se encuentra la cita.", refused);
            Assert.Contains("Recordatorio de cita", app.Do("tap Aceptar"));
        }
    }
}
