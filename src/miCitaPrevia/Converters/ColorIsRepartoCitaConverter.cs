/*
 * Converts a boolean binding value to a colour. The theme default is white in dark mode and black
 * otherwise, but a true value replaces it with the repartoColor resource. ConvertBack ignores its
 * input and returns just that theme default.
 */
using System;
using System.Globalization;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace miCitaPrevia.Converters
{
    public class ColorIsRepartoCitaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color returnValue;

            if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                returnValue = (Color)Lib.Colors.GetResourceValue("white");
            else
                returnValue = (Color)Lib.Colors.GetResourceValue("black");


            // The value is cast without a null or type check, so anything other than a bool throws
            // here. True overrides the colour chosen above.
            if ((bool)value)
            {
                returnValue = (Color)Lib.Colors.GetResourceValue("repartoColor");
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Application.Current.RequestedTheme == OSAppTheme.Dark)

                return (Color)Lib.Colors.GetResourceValue("white");
            else
                return (Color)Lib.Colors.GetResourceValue("black");
        }
    }
}
