/*
 * XAML markup extension that casts its EnumOption to Enum and supplies that value's ToDescription
 * text as the markup value.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalbeTra.Contracts.Enums;

namespace JalbeTra.MarkupExtension
{
    public class EnumToTextBindingExtension : IMarkupExtension
    {
        public object EnumOption { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) => ((Enum)EnumOption).ToDescription();
    }
}
