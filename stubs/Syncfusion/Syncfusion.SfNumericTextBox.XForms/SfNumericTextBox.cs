// Stand-in for Syncfusion.SfNumericTextBox.XForms (not served; a paid licence): a plain view whose
// bindable properties hold the state; Value binds two-way by default as the real control's does.
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    /// <summary>
    /// Nothing is drawn or typed here, so Value changes only when code or a binding sets it, while
    /// the real control also sets it from the user's input.
    /// </summary>
    public class SfNumericTextBox : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericTextBox), null, BindingMode.TwoWay);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfNumericTextBox), Color.Default);
        public static readonly BindableProperty FormatStringProperty = BindableProperty.Create(nameof(FormatString), typeof(string), typeof(SfNumericTextBox), null);
        public static readonly BindableProperty AllowNullProperty = BindableProperty.Create(nameof(AllowNull), typeof(bool), typeof(SfNumericTextBox), false);
        public static readonly BindableProperty WatermarkProperty = BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfNumericTextBox), null);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfNumericTextBox), null);

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public string FormatString { get => (string)GetValue(FormatStringProperty); set => SetValue(FormatStringProperty, value); }
        public bool AllowNull { get => (bool)GetValue(AllowNullProperty); set => SetValue(AllowNullProperty, value); }
        public string Watermark { get => (string)GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    }
}
