using System;
using System.Globalization;
using Xamarin.Forms;

using JalbeTra.Contracts.Enums;

namespace JalbeTra.ValueConverters
{
    /// <summary>
    /// Despite the name, Convert turns a CalriRenPlanComponent into its name and ConvertBack parses
    /// it. Convert returns an empty string for any other target type.
    /// </summary>
    public class StringToEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string))
            {
                return ((CalriRenPlanComponent)value).ToString();
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TryParse also accepts numeric strings. Strings that cannot be parsed throw instead
            // of returning a fallback.
            if (CalriRenPlanComponent.TryParse((string)value, out CalriRenPlanComponent component))
            {
                return component;
            }
            else
            {
                throw new Exception("Cannot convert string value to Enum CalriRenPlanComponent.");
            }
        }
    }
}
