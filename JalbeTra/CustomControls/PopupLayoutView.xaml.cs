/*
 * A Syncfusion popup layout that shows one scrollable message under a coloured header, driven by
 * four bindable properties. The constructor builds the header label, the message label and the
 * scroll view once and hands them to the popup through templates. The property-changed callbacks
 * then write straight into those same controls, or into the popup itself, so a new title, message
 * or button text shows without the templates being rebuilt. Setting DisplayPopup opens or closes
 * the popup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpLayoutView : Syncfusion.XForms.PopupLayout.SfPopupLayout
    {
        /// <summary>
        /// Message body; its Text is replaced by the PopUpLayoutMessage callback.
        /// </summary>
        Label labelMessage;
        /// <summary>
        /// Header text; its Text is replaced by the PopUpLayoutHeaderTitle callback.
        /// </summary>
        Label labelHeaderTitle;
        /// <summary>
        /// Wraps the message so long text can scroll; scroll bars are hidden on both axes.
        /// </summary>
        ScrollView scrollView;

        public bool DisplayPopup
        {
            get { return (bool)GetValue(DisplayPopupProperty); }
            set { SetValue(DisplayPopupProperty, value); }
        }

        /// <summary>
        /// One-way, so the popup opening or closing never writes back to the bound source.
        /// Xamarin.Forms runs the callback only when the value actually changes, so after the popup
        /// has closed some other way, the source has to go to false and back to true before it
        /// opens again.
        /// </summary>
        public static readonly BindableProperty DisplayPopupProperty =
          BindableProperty.Create("DisplayPopup", typeof(bool),
              typeof(PopUpLayoutView),
              default(bool),
              BindingMode.OneWay,
              propertyChanged: OnDisplayPopupPropertyChanged);

        public string PopUpLayoutAcceptButtonText
        {
            get { return (string)GetValue(PopUpLayoutAcceptButtonTextProperty); }
            set { SetValue(PopUpLayoutAcceptButtonTextProperty, value); }
        }

        public static readonly BindableProperty PopUpLayoutAcceptButtonTextProperty =
          BindableProperty.Create("PopUpLayoutAcceptButtonText", typeof(string),
              typeof(PopUpLayoutView),
              default(string),
              propertyChanged: OnPopUpLayoutAcceptButtonTextPropertyChanged);

        public string PopUpLayoutHeaderTitle
        {
            get { return (string)GetValue(PopUpLayoutHeaderTitleProperty); }
            set { SetValue(PopUpLayoutHeaderTitleProperty, value); }
        }

        public static readonly BindableProperty PopUpLayoutHeaderTitleProperty =
          BindableProperty.Create("PopUpLayoutHeaderTitle", typeof(string),
              typeof(PopUpLayoutView),
              default(string),
              propertyChanged: OnPopUpLayoutHeaderTitlePropertyChanged);

        public string PopUpLayoutMessage
        {
            get { return (string)GetValue(PopUpLayoutMessageProperty); }
            set { SetValue(PopUpLayoutMessageProperty, value); }
        }

        public static readonly BindableProperty PopUpLayoutMessageProperty =
          BindableProperty.Create("PopUpLayoutMessage", typeof(string),
              typeof(PopUpLayoutView),
              default(string),
              propertyChanged: OnPopUpLayoutMessagePropertyChanged);

        public PopUpLayoutView()
        {
            InitializeComponent();

            labelMessage = new Label
            {
                Text = string.Empty,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Padding = new Thickness(10, 10, 10, 10),
                TextColor = Color.Black,
            };

            scrollView = new ScrollView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = labelMessage,
                BackgroundColor = Application.Current.RequestedTheme == OSAppTheme.Light ? Color.White : Color.Black,
            };

            labelHeaderTitle = new Label
            {
                Text = string.Empty,
                BackgroundColor = (Color)Application.Current.Resources["Primary"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Padding = new Thickness(10, 2, 10, 2),
            };

            // The template returns the same scrollView instance every time, which is what lets the
            // message callback reach the shown label through the labelMessage field.
            popupLayoutView.PopupView.ContentTemplate = new DataTemplate(() => scrollView);

            // The header template also reuses a single instance, so a title change reaches the
            // displayed header.
            popupLayoutView.PopupView.HeaderTemplate = new DataTemplate(() => labelHeaderTitle);
        }

        private static void OnDisplayPopupPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var popUpLayoutView = (PopUpLayoutView)bindable;
            // IsOpen and StaysOpen both take the new value, so the popup opens in its staying-open
            // mode and both are cleared together when it closes.
            popUpLayoutView.IsOpen = (bool)newvalue;
            popUpLayoutView.StaysOpen = (bool)newvalue;
        }

        private static void OnPopUpLayoutAcceptButtonTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var popUpLayoutView = (PopUpLayoutView)bindable;
            // Sets the accept button text on this layout's own PopupView. A null value is passed
            // through unchanged.
            popUpLayoutView.PopupView.AcceptButtonText = (string)newvalue;
        }

        private static void OnPopUpLayoutHeaderTitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var popUpLayoutView = (PopUpLayoutView)bindable;
            popUpLayoutView.labelHeaderTitle.Text = (string)newvalue;
        }

        private static void OnPopUpLayoutMessagePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var popUpLayoutView = (PopUpLayoutView)bindable;
            popUpLayoutView.labelMessage.Text = (string)newvalue;
        }
    }
}
