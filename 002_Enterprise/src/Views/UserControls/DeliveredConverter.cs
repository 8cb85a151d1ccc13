using System;
using System.Globalization;
using Xamarin.Forms;

namespace Enterprise.Views.UserControls
{
    public class DeliveredConverter : IValueConverter
    {
        /// <summary>
        /// Never assigned in the shown code.
        /// </summary>
        private object originalVal;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The incoming value is replaced, so the result does not depend on the bound value.
            value = originalVal;
            return (int)parameter / (int)value == 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
