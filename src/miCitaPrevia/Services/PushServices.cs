/*
 * Registers and unregisters this device for push notifications with a separate service at
 * Settings.UrlSevicesWebPush. Both methods send a PostAddPush, serialized to JSON, in the
 * "request" header of a GET, and they ignore the response. Because both are async void, callers
 * cannot await them. Exceptions raised inside the try are only written to the console.
 */
using miCitaPrevia.Helpers;

using Newtonsoft.Json;

using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace miCitaPrevia.Services
{
    public class PushServices
    {
        public async void RegisterInPlatformSCS()
        {
            // Registration is skipped when no owner value is stored. Deletion below has no such
            // check and sends whatever value is present.
            if (Settings.NFavsExpePropietario == "") { return; }

            PostAddPush addPush = new PostAddPush
            {
                usuario = Settings.NFavsExpePropietario,
                idDispositivo = Settings.OneSignalExternalId
            };

            var uri = Settings.UrlSevicesWebPush + "anadirDispositivo";
            var client = new HttpClient();

            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            try
            {
                var content = JsonConvert.SerializeObject(addPush);
                client.DefaultRequestHeaders.Add("request", content);

                await client.GetAsync(uri);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public async void DeleteInPlatformSCS()
        {
            var uri = Settings.UrlSevicesWebPush + "eliminarDispositivo";
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            PostAddPush addPush = new PostAddPush
            {
                usuario = Settings.NFavsExpePropietario,
                idDispositivo = Settings.OneSignalExternalId
            };

            try
            {
                var content = JsonConvert.SerializeObject(addPush);
                client.DefaultRequestHeaders.Add("request", content);

                await client.GetAsync(uri);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Payload for both push calls. The property initializers read Settings when an instance is
        /// created, so later changes to the settings do not alter an instance that already exists.
        /// tipoUsuario and zonaHoraria are fixed values.
        /// </summary>
        public class PostAddPush
        {
            public string usuario;
            public string idDispositivo;
            public string idApp { get; set; } = Settings.idApp;
            public string idioma { get; set; } = Settings.LanguageAppKeySetting;
            public string tipoDispositivo { get; set; } = Settings.TipoDispKeySetting;
            public string tipoUsuario { get; set; } = "C";
            public string zonaHoraria { get; set; } = "0";
        }
    }
}
