/*
 * Drives the support forms through an AppSession and asserts on the printed screen after each
 * scripted tap or type. A shared helper stores one favourite so that the patient pickers have
 * someone to list. The tests cover mail with and without a patient, the required-field checks and
 * choosing between several centres.
 */
using Xunit;

namespace miCitaPrevia.Tests
{
    /// <summary>
    /// The support forms: settings menu → Soporte → a topic → (a patient) → the form → "Enviar"
    /// composes the e-mail, which the phone prints.
    /// </summary>
    public class SupportTests
    {
        /// <summary>
        /// The caller owns the returned session and disposes it with using.
        /// </summary>
        static AppSession StartWithOwner()
        {
            var app = new AppSession();
            app.Start();
            app.Do("tap Añadir favorito", "type 3 RUGI850352A11111", "type 6 123456");
            return app;
        }

        [Fact]
        public void SupportMailIsComposedForAChosenPatientAndFromTheFormWithoutPatient()
        {
            using var app = StartWithOwner();

            string screen = app.Do("tap Opciones", "tap Soporte", "tap Support1Button1", "tap Support2Button1");
            Assert.Contains("Selecciona el paciente que presenta el problema", screen);

            // The centre and DNI rows were never typed, so they come from the stored owner's data.
            screen = app.Do("tap Ana Ruiz Gil");
            Assert.Contains("\"Paciente\": Ana Ruiz Gil", screen);
            Assert.Contains("\"Centro\": Centro de Salud Norte", screen);
            Assert.Contains("\"CIP\": RUGI850352A11111", screen);
            Assert.Contains("\"DNI\": 12345678Z", screen);

            app.Do("type Mensaje La cita sale el martes");
            screen = app.Do("tap Enviar");
            // The patient rows are joined by a literal backslash-n, as the phone prints the body.
            Assert.Contains("[phone] email to=soporte@app-support.example subject=Support22 body=Support22Mensj", screen);
            Assert.Contains("Paciente: Ana Ruiz Gil\\nCentro: Centro de Salud Norte\\nCIP: RUGI850352A11111\\nDNI: 12345678Z", screen);
            Assert.Contains("La cita sale el martes", screen);
            // After a send, this form returns to the patient picker, not to the topic list.
            Assert.Contains("== SoporteViewSelectPatient ==", screen);

            // The selector's own back button leaves it.
            screen = app.Do("tap Atrás");
            Assert.Contains("== SoporteView2 ==", screen);

            // SoporteView4: no patient; its hidden message row passes the check and stays out of the mail.
            screen = app.Do("tap Atrás", "tap Support1Button3", "tap Enviar");
            Assert.Contains("[phone] email to=soporte@app-support.example subject=Support4 body=Support4Mensj", screen);
            // The hidden row's filler text must not reach the composed mail.
            Assert.DoesNotContain("&nbsp;", screen);
            Assert.Contains("== SoporteView1 ==", screen);
            Assert.Empty(app.Phone.Crashes);
        }

        [Fact]
        public void SendNeedsASubjectThenAMessage()
        {
            using var app = new AppSession();
            app.Start();
            app.Do("tap Opciones", "tap Soporte", "tap Support1Button4");

            // The subject is left empty, so sending marks it and composes no mail.
            string screen = app.Do("type Asunto", "tap Enviar");
            Assert.Contains("\"Asunto\": \n! Dato obligatorio", screen);
            Assert.DoesNotContain("[phone] email", screen);

            // Once the subject is filled, its mark clears and the message is checked next while
            // the form stays open.
            screen = app.Do("type Asunto No puedo entrar", "tap Enviar");
            Assert.DoesNotContain("\"Asunto\": No puedo entrar\n! Dato obligatorio", screen);
            Assert.Contains("\"Mensaje\": \n! Dato obligatorio", screen);
            Assert.DoesNotContain("[phone] email", screen);
            Assert.Contains("== SoporteView5 ==", screen);

            screen = app.Do("type Mensaje Falla al abrir", "tap Enviar");
            // On this form, the typed subject becomes the mail subject, and the message follows a
            // blank line.
            Assert.Contains("[phone] email to=soporte@app-support.example subject=No puedo entrar", screen);
            Assert.Contains("\\n\\nFalla al abrir", screen);
        }

        [Fact]
        public void APatientWithSeveralCentresGetsTheCentreChosenAndCancelStays()
        {
            using var app = StartWithOwner();
            // The test relies on this second owner having more than one centre.
            app.Do("tap Añadir favorito", "type 3 MAPE780614B22222", "type 6 654321");
            app.Do("tap Opciones", "tap Soporte", "tap Support1Button2", "tap Support3Button1");

            // A patient with several centres gets a centre chooser before the form.
            string screen = app.Do("tap Luis Martín Pérez");
            Assert.Contains("Consultorio Sur", screen);

            // Cancelling the chooser goes back to the picker and fills nothing.
            screen = app.Do("tap Cancelar");
            Assert.Contains("== SoporteViewSelectPatient ==", screen);

            screen = app.Do("tap Luis Martín Pérez", "tap Consultorio Sur");
            Assert.Contains("== SoporteView32 ==", screen);
            Assert.Contains("\"Centro\": Consultorio Sur", screen);
            Assert.Contains("\"Paciente\": Luis Martín Pérez", screen);

            screen = app.Do("tap Enviar");
            Assert.Contains("subject=Support32", screen);
            // The mail carries only the centre that was picked.
            Assert.Contains("Centro: Consultorio Sur\\nCIP: MAPE780614B22222\\nDNI: 87654321X", screen);
        }
    }
}
