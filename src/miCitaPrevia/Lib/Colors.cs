/*
 * Returns the application resource stored under keyName, or null when
 * Application.Current.Resources has no such key.
 */
using Xamarin.Forms;

namespace miCitaPrevia.Lib
{
    public static class Colors
    {
        public static object GetResourceValue(string keyName)
        {
            object value;
            Application.Current.Resources.TryGetValue(keyName, out value);
            return value;
        }
    }
}
