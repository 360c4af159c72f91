/*
 * Returns an enum value's DescriptionAttribute text, or an empty string when the member has none.
 * The field is looked up by the value's name, so a value that is not a named member, e.g. an
 * undefined number, yields a null field and a NullReferenceException.
 */
using System;
using System.ComponentModel;

namespace JalbeTra.Contracts.Enums
{
    public static class EnumExtension
    {
        public static string ToDescription(this Enum value)
        {
            object[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length >= 1)
            {
                return ((DescriptionAttribute)attributes[0]).Description;
            }
            return string.Empty;
        }
    }
}
