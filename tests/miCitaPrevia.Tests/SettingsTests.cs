/*
 * Exercises the settings menu reached from the favourites screen. Each test starts a fresh
 * AppSession, drives it with Do, and reads the store under Store.Sync. AddOwnerAndOpenMenu creates
 * the owner first, because the fingerprint row only appears with an owner. Devices snapshots the
 * push registrations that the language and push switch change. The tests cover language, the push
 * switch on row 4, the fingerprint switch on row 7 (removing the sensor by nulling
 * CrossFingerprint.Prompt), the password lifecycle, the information pages, About, the intro, and
 * the version check Start runs against Store.Version.
 */
using System.Linq;
using Backend;
using Plugin.Fingerprint;
using Xunit;

namespace miCitaPrevia.Tests
{
    /// <summary>The settings menu (the gear on the favourites), the password, the information pages and the version check.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// Same owner CIP as in FavoritesTests; with the code 123456 it is accepted.
        /// </summary>
        const string Owner = "RUGI850352A11111";

        // The first favourite becomes the owner; then the gear opens the menu.
        static string AddOwnerAndOpenMenu(AppSession app)
        {
            // The first favourite becomes the owner, and the menu text is returned for tests that
            // inspect its rows.
            app.Do("tap Añadir favorito", "type 3 " + Owner, "type 6 123456");
            return app.Do("tap Opciones");
        }

        /// <summary>
        /// The array is copied inside the lock, so assertions see a stable snapshot of
        /// registrations.
        /// </summary>
        static Dispositivo[] Devices(AppSession app)
        {
            lock (app.Store.Sync)
                return app.Store.Dispositivos.ToArray();
        }

        [Fact]
        public void EnglishChosenInTheMenuShowsInTheScreensAndAfterARestart()
        {
            using var app = new AppSession();
            app.Start();
            AddOwnerAndOpenMenu(app);

            // The confirmation's title is already in English, but its message stays Spanish: the
            // language applies only to screens opened later. Choice 1 dismisses it.
            string alert = app.Do("tap Inglés");
            Assert.Contains("[alert] Information", alert);
            Assert.Contains("El idioma se aplicará al volver a abrir las pantallas.", alert);
            app.Do("tap 1");

            // The screens opened from now on are in English.
            string menu = app.Do("tap Atrás", "tap Opciones");
            Assert.Contains("Set password", menu);
            Assert.Contains("Privacy policy", menu);

            string start = app.Start();
            Assert.Contains("button: Options", start);
            // After a restart the buttons stay English, and the device registration carries Idioma
            // "en".
            Assert.Equal("en", Devices(app).Single().Idioma);

            // Buttons are now English, so the menu is reached with Options. Switching back to
            // Español is confirmed in the reopened menu and after a restart.
            app.Do("tap Options", "tap Español", "tap 1");
            Assert.Contains("Asignar contraseña", app.Do("tap Atrás", "tap Options"));
            Assert.Contains("button: Opciones", app.Start());
            Assert.Empty(app.Phone.Crashes);
        }

        [Fact]
        public void PushOffUnregistersTheDeviceAndOnRegistersItAgain()
        {
            using var app = new AppSession();
            app.Start();
            AddOwnerAndOpenMenu(app);
            Assert.Equal("900001", Devices(app).Single().Usuario);

            // Turning push off removes the device registration. A web push then shows no
            // notification.
            string off = app.Do("toggle 4");
            Assert.Contains("switch: off", off);
            Assert.Contains("Las notificaciones están desactivadas.", off);
            Assert.Empty(Devices(app));
            Assert.Contains("[push] no notification", app.Do("push {\"tipoNotificacion\":\"web\",\"url\":\"https://x.example\"}"));

            // Turning it back on re-registers the same owner and leaves the OneSignal SDK's
            // PushEnabled true.
            string on = app.Do("toggle 4");
            Assert.DoesNotContain("Las notificaciones están desactivadas.", on);
            Assert.Equal("900001", Devices(app).Single().Usuario);
            Assert.True(OneSignalSDK.Xamarin.OneSignal.Default.PushEnabled);
        }

        [Fact]
        public void PushLeftOffStaysOffAfterARestartAndIsNotRegisteredAtTheStart()
        {
            using var app = new AppSession();
            app.Start();
            AddOwnerAndOpenMenu(app);
            // Push is left off before the restart; Start must not register the device again.
            app.Do("toggle 4", "tap Atrás");

            app.Start();
            Assert.Empty(Devices(app));
            Assert.Contains("[4] switch: off", app.Do("tap Opciones"));
        }

        [Fact]
        public void FingerprintOnMakesTheNextStartAskForItAndOffStopsIt()
        {
            using var app = new AppSession();
            app.Start();
            string menu = AddOwnerAndOpenMenu(app);
            Assert.Contains("Acceso con huella digital", menu);

            // Row 7 turns the fingerprint prompt on for the next start, and choice 1 on that
            // prompt unlocks.
            Assert.Contains("[7] switch: on", app.Do("toggle 7"));

            string start = app.Start();
            Assert.Contains("[fingerprint] Acceso con huella digital", start);
            Assert.Contains("Ana Ruiz Gil", app.Do("tap 1"));

            // The menu is opened from the unlocked list. Switching row 7 off lets the next start
            // go straight to the list.
            Assert.Contains("[7] switch: off", app.Do("tap Opciones", "toggle 7"));
            start = app.Start();
            Assert.DoesNotContain("[fingerprint]", start);
            Assert.Contains("Ana Ruiz Gil", start);
        }

        [Fact]
        public void FingerprintIsOfferedOnlyWithAnOwnerAndASensor()
        {
            using var app = new AppSession();
            app.Start();
            // Without an owner, the menu has no security section at all.
            string menu = app.Do("tap Opciones");
            Assert.DoesNotContain("Seguridad", menu);
            Assert.DoesNotContain("huella", menu);
            app.Do("tap Atrás");

            Assert.Contains("Acceso con huella digital", AddOwnerAndOpenMenu(app));
            app.Do("tap Atrás");

            // A phone without a sensor: the password rows stay, the fingerprint row goes.
            CrossFingerprint.Prompt = null;
            menu = app.Do("tap Opciones");
            Assert.Contains("Asignar contraseña", menu);
            Assert.DoesNotContain("huella", menu);
        }

        [Fact]
        public void PasswordSetInTheMenuIsAskedAtTheNextStartUntilItIsRemoved()
        {
            using var app = new AppSession();
            app.Start();
            AddOwnerAndOpenMenu(app);

            Assert.Contains("== Asignar contraseña ==", app.Do("tap Asignar contraseña"));
            // Typing the matching confirmation returns to Opciones with no Hecho tap.
            Assert.Contains("== Opciones ==", app.Do("type 3 clave1", "type 4 clave1"));

            string start = app.Start();
            Assert.Contains("Introduzca su contraseña", start);
            // Field 1 on the start screen is the password. A wrong one is refused, and the right
            // one opens the list.
            Assert.Contains("Contraseña no válida", app.Do("type 1 otra"));
            Assert.Contains("Ana Ruiz Gil", app.Do("type 1 clave1"));

            // With a password set, the menu offers Eliminar contraseña, which asks first. Choice 1
            // dismisses the success notice.
            string confirm = app.Do("tap Opciones", "tap Eliminar contraseña");
            Assert.Contains("¿Desea eliminar la contraseña?", confirm);
            Assert.Contains("Contraseña eliminada", app.Do("tap Aceptar"));
            app.Do("tap 1");

            Assert.DoesNotContain("Introduzca su contraseña", app.Start());
            Assert.Empty(app.Phone.Crashes);
        }

        [Fact]
        public void PasswordNeedsTwoEqualNonBlankEntriesAndABadTryKeepsTheOldOne()
        {
            using var app = new AppSession();
            app.Start();
            AddOwnerAndOpenMenu(app);
            app.Do("tap Asignar contraseña");

            // With both fields blank, only the invalid-password error shows, not the mismatch.
            string blank = app.Do("tap Hecho");
            Assert.Contains("! Contraseña no válida", blank);
            Assert.DoesNotContain("no coinciden", blank);

            string secondBlank = app.Do("type 3 clave1", "tap Hecho");
            // Exactly one invalid line remains: the still-blank confirmation.
            Assert.Equal(1, secondBlank.Split('\n').Count(l => l.Contains("! Contraseña no válida")));

            string mismatch = app.Do("type 4 clave2");
            // A mismatch is reported on two lines, and the screen stays on Asignar contraseña.
            Assert.Equal(2, mismatch.Split('\n').Count(l => l.Contains("! Las contraseñas no coinciden")));
            Assert.Contains("== Asignar contraseña ==", mismatch);

            // Nothing was stored: the next start opens the list.
            Assert.Contains("Ana Ruiz Gil", app.Start());

            // An existing password survives a refused change.
            app.Do("tap Opciones", "tap Asignar contraseña", "type 3 clave1", "type 4 clave1");
            // clave1 is stored first. The following mismatched change is refused, so the next
            // start still accepts clave1.
            app.Do("tap Asignar contraseña", "type 3 nueva", "type 4 nuevo", "tap Atrás");
            app.Start();
            Assert.Contains("Ana Ruiz Gil", app.Do("type 1 clave1"));
        }

        [Fact]
        public void HelpNewsPrivacyAndLegalPagesOpenAndCloseBackToTheMenu()
        {
            using var app = new AppSession();
            app.Start();
            app.Do("tap Opciones");

            // Help has 4 pages, so three swipes reach the last. Novedades has 3, and each page
            // closes back to Opciones.
            Assert.Contains("(page 1 of 4)", app.Do("tap Ayuda"));
            string last = app.Do("swipe left", "swipe left", "swipe left");
            Assert.Contains("(page 4 of 4)", last);
            Assert.Contains("Asignar contraseña. Puede asignar una contraseña", last);
            Assert.Contains("== Opciones ==", app.Do("tap Atrás"));

            Assert.Contains("(page 2 of 3)", app.Do("tap Novedades", "swipe left"));
            Assert.Contains("== Opciones ==", app.Do("tap Atrás"));

            // The privacy and legal rows open in-app web pages, and Atrás returns to the menu.
            Assert.Contains("(web page: https://www.health-service.example/privacy-policy.html)", app.Do("tap Política de privacidad"));
            Assert.Contains("== Opciones ==", app.Do("tap Atrás"));

            Assert.Contains("(web page: https://www.health-service.example/legal-notice.html)", app.Do("tap Aviso legal"));
            Assert.Contains("== Opciones ==", app.Do("tap Atrás"));
            Assert.Contains("== miCita Previa ==", app.Do("tap Atrás"));
            Assert.Empty(app.Phone.Crashes);
        }

        [Fact]
        public void AboutShowsTheVersionAndOpensItsLinks()
        {
            using var app = new AppSession();
            app.Start();
            string about = app.Do("tap Opciones", "tap Acerca de");
            Assert.Contains("Vers. 1.0.0", about);

            // About's links open outside the app through the phone.
            Assert.Contains("[phone] open https://portal.example", app.Do("tap Portal Ejemplo"));
            Assert.Contains("[phone] open https://animations.example/animador-tres", app.Do("tap Animador Tres"));
            Assert.Contains("== Opciones ==", app.Do("tap Atrás"));
        }

        [Fact]
        public void IntroClosesToANewFavoritesScreen()
        {
            using var app = new AppSession();
            app.Start();
            AddOwnerAndOpenMenu(app);

            string intro = app.Do("tap Notificaciones");
            Assert.Contains("Le damos la bienvida a los avisos (push)", intro);

            // Closing the intro replaces the menu with a new list screen. The back key then sends
            // the app to the background instead of returning to Opciones.
            string closed = app.Do("swipe left", "tap Cerrar");
            Assert.Contains("== miCita Previa ==", closed);
            Assert.Contains("Ana Ruiz Gil", closed);
            // The menu is gone: the back key leaves the app.
            Assert.Contains("the app goes to the background", app.Do("back"));
        }

        [Fact]
        public void ANewerAppVersionAtTheBackendIsAnnouncedAtTheStart()
        {
            using var app = new AppSession();
            // The store version is set before Start, because the check runs at start-up. 1.0.1 is
            // above the app's 1.0.0.
            lock (app.Store.Sync)
                app.Store.Version.App = "1.0.1";

            string start = app.Start();
            Assert.Contains("[alert] Versión", start);
            Assert.Contains("Hay una nueva versión de la aplicación.", start);
            // Cerrar dismisses the version alert and reveals the empty list.
            Assert.Contains("No tiene favoritos", app.Do("tap Cerrar"));
        }

        [Fact]
        public void TheVersionCheckComparesTheAppAndTheAndroidVersion()
        {
            using var app = new AppSession();

            // The same version or an older one: no alert.
            Assert.DoesNotContain("[alert]", app.Start());
            lock (app.Store.Sync)
                app.Store.Version.App = "0.9.9";
            Assert.DoesNotContain("[alert]", app.Start());
            lock (app.Store.Sync)
                app.Store.Version.App = "0.9.10";
            Assert.DoesNotContain("[alert]", app.Start());

            // Part by part, whatever the phone's decimal comma: Android 12 is above 8.1, the app's 1.0.0 below 1.1.
            lock (app.Store.Sync)
            {
                // The backend app version 1.1 is newer in the second part (1 against 0), so the
                // new-version alert shows. The least supported Android, 8.1, is below the phone's
                // 12, so no unsupported alert appears.
                app.Store.Version.App = "1.1";
                app.Store.Version.Android = "8.1";
            }
            string newer = app.Start();
            Assert.DoesNotContain("no está soportada", newer);
            Assert.Contains("Hay una nueva versión de la aplicación.", newer);
            app.Do("tap Cerrar");

            // The phone's Android (12) below the least supported: that alert alone, whatever the app version.
            lock (app.Store.Sync)
            {
                // A least supported Android of 13 exceeds the phone's 12. Only the
                // unsupported-system alert shows, and the newer 2.0.0 app version does not raise
                // its own alert after closing.
                app.Store.Version.App = "2.0.0";
                app.Store.Version.Android = "13";
            }
            string start = app.Start();
            Assert.Contains("La versión del sistema de su dispositivo no está soportada.", start);
            string after = app.Do("tap Cerrar");
            Assert.DoesNotContain("[alert]", after);
            Assert.DoesNotContain("Hay una nueva versión", after);
        }
    }
}
