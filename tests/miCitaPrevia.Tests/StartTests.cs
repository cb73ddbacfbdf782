/*
 * Checks that a fresh start shows no favourites, and that after one owner is added by code and
 * PIN, a restart lists that owner without crashes.
 */
using Xunit;

namespace miCitaPrevia.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartListsTheStoredOwnersFavouritesFromTheBackend()
        {
            using var app = new AppSession();
            Assert.Contains("No tiene favoritos", app.Start());

            app.Do("tap Añadir favorito", "type 3 RUGI850352A11111", "type 6 123456");

            string screen = app.Start();
            Assert.Contains("Ana Ruiz Gil | RUGI850352A11111", screen);
            Assert.Empty(app.Phone.Crashes);
        }
    }
}
