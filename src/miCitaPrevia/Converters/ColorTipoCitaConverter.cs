/*
 * Picks a colour from a bound value's text. A non-null value whose upper-cased string lacks CENTRO
 * gets the repartoColor resource. Null, or text containing CENTRO, keeps the theme default: white
 * in dark mode, black otherwise. ConvertBack returns only that default.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace miCitaPrevia.Converters
{
    public class ColorTipoCitaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color returnValue;

            if (Application.Current.RequestedTheme == OSAppTheme.Dark)
                returnValue = (Color)Lib.Colors.GetResourceValue("white");
            else
                returnValue = (Color)Lib.Colors.GetResourceValue("black");


            // For example, "Reparto" yields repartoColor, while "centro de salud" upper-cases to
            // contain CENTRO and keeps the default.
            if(value!= null)
                 if(!value.ToString().ToUpper().Contains("CENTRO"))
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
