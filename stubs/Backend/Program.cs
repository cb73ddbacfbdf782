// Stand-in for the app's four servers (appointments, favourites, identity, push), which can't be
// had here: one minimal API on a loopback address serving their four path prefixes, GET only,
// parameters as JSON in the "request" header, written from the app's Services/ and Models/.
//   dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080 [--data file.json]
// Tests: var app = Backend.Server.Start("http://127.0.0.1:0"); ... app.StopAsync();
// Each start has its own state, seeded afresh from the data file.
using System;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public static class Server
    {
        // data.json beside the assembly (it is copied to the output).
        public static string DefaultDataFile =>
            Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data.json");

        static readonly JsonSerializerOptions Out = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static void Main(string[] args)
        {
            WebApplication app = Build(args, null, null);
            app.Start();
            Console.WriteLine("Backend listening on " + string.Join(", ", Addresses(app)));
            app.WaitForShutdown();
        }

        // Starts a server on url (port 0 picks a free one; see Addresses) and returns it; stop it
        // with StopAsync/DisposeAsync.
        public static WebApplication Start(string url, string dataFile = null)
        {
            WebApplication app = Build(new string[0], url, dataFile);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        // The addresses a started server listens on, with the real port.
        public static string[] Addresses(WebApplication app) =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.ToArray();

        // The state of a server, for tests to look at or change (lock Store.Sync around it).
        public static Store StoreOf(WebApplication app) => app.Services.GetRequiredService<Store>();

        static WebApplication Build(string[] args, string url, string dataFile)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ApplicationName = typeof(Server).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.ClearProviders();

            url = url ?? builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
            builder.WebHost.UseUrls(url);
            dataFile = dataFile ?? builder.Configuration["data"] ?? DefaultDataFile;
            builder.Services.AddSingleton(new Store(dataFile));

            WebApplication app = builder.Build();
            Store store = app.Services.GetRequiredService<Store>();

            // One line per request: method, path and the request header.
            app.Use(async (ctx, next) =>
            {
                Console.WriteLine(ctx.Request.Method + " " + ctx.Request.Path + " " + ctx.Request.Headers["request"]);
                await next();
            });

            // Appointments (language in Accept-Language).
            Map(app, store, "/peticion/servicio/{tipo}/version", (s, ctx, r) => s.VersionCheck((string)ctx.Request.RouteValues["tipo"], Lang(ctx)));
            Map(app, store, "/peticion/servicio/datosPacienteJson", (s, ctx, r) => s.DatosPaciente(r, Lang(ctx)));
            Map(app, store, "/peticion/servicio/citasRegistradasJson", (s, ctx, r) => s.CitasRegistradas(r, Lang(ctx)));
            Map(app, store, "/peticion/servicio/{tipo}/eliminar/cita/codigo/{codigo}/expediente/{expediente}",
                (s, ctx, r) => s.EliminarCita((string)ctx.Request.RouteValues["codigo"], (string)ctx.Request.RouteValues["expediente"], Lang(ctx)));
            Map(app, store, "/peticion/servicio/modificarTelefonoCitaJson", (s, ctx, r) => s.ModificarTelefono(r, Lang(ctx)));
            Map(app, store, "/peticion/servicio/obtenerFechasLibresJson", (s, ctx, r) => s.FechasLibres(r, Lang(ctx)));
            Map(app, store, "/peticion/servicio/obtenerHuecosLibresJson", (s, ctx, r) => s.HuecosLibres(r, Lang(ctx)));
            Map(app, store, "/peticion/servicio/solicitarCitaNuevaJson", (s, ctx, r) => s.SolicitarCita(r, Lang(ctx)));

            // Favourites (language in the request's "idioma").
            Map(app, store, "/misfavoritos/insertarFavorito", (s, ctx, r) => s.InsertarFavorito(r));
            Map(app, store, "/misfavoritos/listarFavoritos", (s, ctx, r) => s.ListarFavoritos(r));
            Map(app, store, "/misfavoritos/eliminarFavorito", (s, ctx, r) => s.EliminarFavorito(r));
            Map(app, store, "/misfavoritos/borrarFavoritos", (s, ctx, r) => s.BorrarFavoritos(r));

            // Identity.
            Map(app, store, "/AccesoCiudadano/v02r00/verificarIdentidadTSI", (s, ctx, r) => s.VerificarIdentidad(r));

            // Push.
            Map(app, store, "/pushpro/anadirDispositivo", (s, ctx, r) => s.AnadirDispositivo(r));
            Map(app, store, "/pushpro/eliminarDispositivo", (s, ctx, r) => s.EliminarDispositivo(r));

            return app;
        }

        // A GET answering 200 with the JSON the handler returns, run under the store's lock.
        static void Map(WebApplication app, Store store, string pattern, Func<Store, HttpContext, JsonElement?, object> handler)
        {
            app.MapGet(pattern, (HttpContext ctx) =>
            {
                JsonElement? request = Request(ctx);
                object reply;
                lock (store.Sync)
                {
                    reply = handler(store, ctx, request);
                }
                return Results.Json(reply, Out);
            });
        }

        // The "request" header parsed, or null when missing or not JSON.
        static JsonElement? Request(HttpContext ctx)
        {
            string header = ctx.Request.Headers["request"];
            if (string.IsNullOrWhiteSpace(header))
            {
                return null;
            }
            try
            {
                using JsonDocument doc = JsonDocument.Parse(header);
                return doc.RootElement.Clone();
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static string Lang(HttpContext ctx) =>
            ctx.Request.Headers.AcceptLanguage.ToString().StartsWith("en", StringComparison.OrdinalIgnoreCase) ? "en" : "es";
    }
}
