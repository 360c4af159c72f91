// Stand-in for Syncfusion.SfPopupLayout.XForms (not served; a paid licence): bindable properties
// hold whether the popup is open and what its header and content templates are; nothing is drawn.
// The popup view takes the layout's binding context.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class SfPopupLayout : ContentView
    {
        /// <summary>
        /// Nothing in this stub ever closes the popup, so IsOpen stays true until code or its
        /// two-way binding sets it false; the real popup also closes from its accept or close
        /// button or, unless StaysOpen is set, on a tap outside it.
        /// </summary>
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false, BindingMode.TwoWay);
        public static readonly BindableProperty StaysOpenProperty = BindableProperty.Create(nameof(StaysOpen), typeof(bool), typeof(SfPopupLayout), false);
        public static readonly BindableProperty PopupViewProperty = BindableProperty.Create(nameof(PopupView), typeof(PopupView), typeof(SfPopupLayout), null,
            propertyChanged: (b, o, n) => SetInheritedBindingContext((BindableObject)n, b.BindingContext));

        public SfPopupLayout()
        {
            PopupView = new PopupView();
        }

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public bool StaysOpen { get => (bool)GetValue(StaysOpenProperty); set => SetValue(StaysOpenProperty, value); }
        public PopupView PopupView { get => (PopupView)GetValue(PopupViewProperty); set => SetValue(PopupViewProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (PopupView != null) SetInheritedBindingContext(PopupView, BindingContext);
        }
    }

    public class PopupView : ContentView
    {
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(PopupView), null);
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(PopupView), null);
        public static readonly BindableProperty AcceptButtonTextProperty = BindableProperty.Create(nameof(AcceptButtonText), typeof(string), typeof(PopupView), "ACCEPT");
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(PopupView), true);
        public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(PopupView), false);

        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public string AcceptButtonText { get => (string)GetValue(AcceptButtonTextProperty); set => SetValue(AcceptButtonTextProperty, value); }
        public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
        public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
    }
}
