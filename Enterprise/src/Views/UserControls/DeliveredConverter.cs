/*
 * Converts a bound int into a bool by integer-dividing the binding parameter by it; ConvertBack
 * ignores its input and returns false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Enterprise.Views.UserControls
{
    public class DeliveredConverter : IValueConverter
    {
        /// <summary>
        /// The last bound value converted.
        /// </summary>
        private object originalVal;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            originalVal = value;
            // True when the quotient truncates to 1, for example parameter 5 over value 4 gives 1,
            // while 8 over 4 gives 2, which is false.
            return (int)parameter / (int)value == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
