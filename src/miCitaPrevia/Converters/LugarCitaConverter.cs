/*
 * Maps a bound code to a localized label. Text equal to D gives CitasI, and any other value gives
 * CitasII. ConvertBack returns only CitasI.
 */
using System;
using System.Globalization;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace miCitaPrevia.Converters
{
    public class LugarCitaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnValue = Resx.AppResources.CitasII;
            // Lower-case "d" also matches. A null value is not checked before ToString.
            if(value.ToString().ToUpper()=="D")
            {
                returnValue = Resx.AppResources.CitasI;
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Resx.AppResources.CitasI;
        }
    }
}
