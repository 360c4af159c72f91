/*
 * Binding converter that inverts a bool in both directions, so one bool property can feed a target
 * that needs its opposite.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalbeTra.ValueConverters
{
    public class BooleanToNegateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing cast, so a null or non-bool value throws.
            return (!(bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (!(bool)value);
        }
    }
}
