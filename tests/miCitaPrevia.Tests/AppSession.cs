using System;
using System.IO;
using Backend;
using Microsoft.AspNetCore.Builder;
using PhoneStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace miCitaPrevia.Tests
{
    /// <summary>
    /// The backend stand-in on a free loopback port and the app on the phone stand-in, started as
    /// the README's start does (MICITAPREVIA_URL points the app at the backend), with the phone's
    /// storage in a folder of its own.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public WebApplication Backend { get; }
        public Store Store => Server.StoreOf(Backend);
        public Phone Phone { get; private set; }
        public StringWriter Output { get; } = new StringWriter();
        readonly string _data = Path.Combine(Path.GetTempPath(), "micitaprevia-" + Guid.NewGuid().ToString("N"));

        public AppSession(string dataFile = null)
        {
            Backend = Server.Start("http://127.0.0.1:0", dataFile);
            Directory.CreateDirectory(_data);
            Environment.SetEnvironmentVariable("MICITAPREVIA_URL", Server.Addresses(Backend)[0] + "/");
            Environment.SetEnvironmentVariable("MICITAPREVIA_DATA", _data);
        }

        /// <summary>Starts the app (again, after a stop) and returns the first screen.</summary>
        public string Start()
        {
            Phone?.Stop();
            Phone = Phone.Start(Output);
            return Phone.StartText;
        }

        public string Do(string command) => Phone.Do(command);

        /// <summary>Points one of the app's base URLs (a preference) at a path the backend answers with 404.</summary>
        public void Unserve(string urlSetting) =>
            Xamarin.Essentials.Preferences.Set(urlSetting, Server.Addresses(Backend)[0] + "/fuera-de-servicio/");

        /// <summary>Runs the commands in turn and returns what the last one printed.</summary>
        public string Do(params string[] commands)
        {
            string text = null;
            foreach (var command in commands)
                text = Phone.Do(command);
            return text;
        }

        public void Dispose()
        {
            Phone?.Stop();
            Backend.StopAsync().GetAwaiter().GetResult();
            try { Directory.Delete(_data, true); } catch (IOException) { }
        }
    }
}
