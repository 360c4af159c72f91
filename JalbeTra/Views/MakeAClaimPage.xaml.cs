/*
 * Builds the claim page: it resolves its view model from the container, makes it the page's
 * binding context, and forwards the appearing and disappearing events to it. Each claim item in
 * the AccordionClaimItems bindable layout gets a view that the nested template class builds in
 * code. Most of that view's controls bind to properties of the claim item itself. The remove
 * button is the exception: it reaches up to the page's view model for its command. The template
 * assembles a header of icon, receipt number and amount, then a two-column body of receipt fields
 * and source buttons, then a footer with a preview image and a remove button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalbeTra.CustomControls;
using JalbeTra.ViewModels;
using JalbeTra.Bootstrap;
using System;
using JalbeTra.Contracts.Enums;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Accordion;
using Xamarin.Forms.Internals;

namespace JalbeTra.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MakeAClaimPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and then shared by both lifecycle overrides, so the page
        /// keeps calling the same instance for its whole life.
        /// </summary>
        MakeAClaimViewModel viewModel;
        public MakeAClaimPage()
        {
            viewModel = AppContainer.Resolve<MakeAClaimViewModel>();
            // The binding context is set before InitializeComponent, so the bindings declared in
            // XAML resolve against the view model as soon as they are created.
            BindingContext = viewModel;
            // InitializeComponent creates AccordionClaimItems from the XAML. The item template
            // assignment that follows must therefore come after this call, or the field would
            // still be null.
            InitializeComponent();
            // Each claim item is built by ClaimItemTemplate.
            BindableLayout.SetItemTemplate(AccordionClaimItems, new DataTemplate(new ClaimItemTemplate().LoadDataTemplate));
        }

        #region Overrides
        protected override void OnAppearing()
        {
            // The view model's hook runs before the base handler, which raises the Appearing
            // event. Its work therefore starts before any Appearing subscribers are notified.
            viewModel.OnAppearing();
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            // Same order as on appearing: the view model is told first, then the base handler
            // raises Disappearing.
            viewModel.OnDisappearing();
            base.OnDisappearing();
        }

        #endregion Overrides

        /// <summary>
        /// Has no fields. The constructor makes one instance only to hand its LoadDataTemplate
        /// method to the DataTemplate as a factory delegate.
        /// </summary>
        private sealed class ClaimItemTemplate
        {
            /// <summary>
            /// The DataTemplate calls this once per claim item view, so every call builds an
            /// entirely new control tree. The item's data object arrives as the binding context
            /// inherited from the bindable layout, and every path bound here without an explicit
            /// source resolves against it.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Both colours are looked up on every call. The casts assume the app resources
                // hold Color values under these keys.
                var secondaryColor = (Color)Application.Current.Resources["Secondary"];
                var primaryColor = (Color)Application.Current.Resources["Primary"];

                var accordionItem = new AccordionItem();
                // The item's IsActive property drives whether its accordion section is expanded.
                accordionItem.SetBinding(AccordionItem.IsExpandedProperty, new Binding("IsActive"));

                // Header: icon, receipt number and amount
                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    MinimumHeightRequest = 20d
                };

                var iconLabel = new Label
                {
                    Padding = new Thickness(5d, 5d, 5d, 5d),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Text = "\uF555",
                    FontFamily = "FontAwesome5154Solid",
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = secondaryColor
                };
                header.Children.Add(iconLabel);

                var receiptNumberLabel = new Label
                {
                    Padding = new Thickness(5d, 5d, 5d, 5d),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = secondaryColor
                };
                // The custom format pads the number to three digits. For example, SrNo 7 shows
                // "Receipt 007", while 1234 shows "Receipt 1234".
                receiptNumberLabel.SetBinding(Label.TextProperty, new Binding("SrNo", stringFormat: "Receipt {0:000}"));
                header.Children.Add(receiptNumberLabel);

                var amountLabel = new Label
                {
                    Padding = new Thickness(5d, 5d, 5d, 5d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.End,
                    TextColor = secondaryColor
                };
                // The "C" format uses the current culture's currency. For example, 12.5 shows as
                // "$12.50" under en-US.
                amountLabel.SetBinding(Label.TextProperty, new Binding("Amount", stringFormat: "{0:C}"));
                header.Children.Add(amountLabel);

                accordionItem.Header = header;

                // Content
                var content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                var grid = new Grid
                {
                    ColumnSpacing = 5d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill
                };
                grid.RowDefinitions.Add(new RowDefinition());
                // With star widths of 2 and 1, the details column takes two thirds of the
                // remaining width. On a 305-unit grid, the 5-unit column spacing leaves 300, split
                // as 200 for details and 100 for the source buttons.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });

                // Receipt details column
                var detailsLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetColumn(detailsLayout, 0);
                Grid.SetRow(detailsLayout, 0);

                detailsLayout.Children.Add(new Label
                {
                    Text = "Receipt Details",
                    Margin = new Thickness(0d, 5d, 0d, 0d)
                });

                var expenseTypePicker = new Picker
                {
                    ItemDisplayBinding = new Binding("Text"),
                    Title = "Type of Expense"
                };
                // The picker lists the item's EligibleExpenses, showing each entry's Text
                // property. Its selection is tied to SelectedExpenseType.
                expenseTypePicker.SetBinding(Picker.ItemsSourceProperty, new Binding("EligibleExpenses"));
                expenseTypePicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedExpenseType"));
                detailsLayout.Children.Add(expenseTypePicker);

                var amountTextBox = new SfNumericTextBox
                {
                    BorderColor = Color.LightGray,
                    FormatString = "c",
                    AllowNull = true,
                    Watermark = "Receipt Amount"
                };
                // This box and the header's amount label both bind to the same Amount property.
                // AllowNull lets the box stay empty instead of showing zero.
                amountTextBox.SetBinding(SfNumericTextBox.ValueProperty, new Binding("Amount"));
                detailsLayout.Children.Add(amountTextBox);

                var patientNameEntry = new Entry
                {
                    Placeholder = "Patient Name"
                };
                // Two-way mode is explicit, so text typed here is written back to the item's
                // PatientName.
                patientNameEntry.SetBinding(Entry.TextProperty, new Binding("PatientName", BindingMode.TwoWay));
                detailsLayout.Children.Add(patientNameEntry);

                var fileNameLabel = new Label
                {
                    Margin = new Thickness(0d, 5d, 0d, 0d),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // A long file name is cut off at the end rather than wrapping onto more lines.
                fileNameLabel.SetBinding(Label.TextProperty, new Binding("FileName", stringFormat: "File: {0}"));
                detailsLayout.Children.Add(fileNameLabel);

                // Each claim item carries its own popup. Its visibility comes from ShowPopUp and
                // its message from ViewModelProcessMessage, while the title and accept-button text
                // are fixed.
                var popUpLayout = new PopUpLayoutView();
                popUpLayout.SetBinding(PopUpLayoutView.DisplayPopupProperty, new Binding("ShowPopUp"));
                popUpLayout.SetValue(PopUpLayoutView.PopUpLayoutAcceptButtonTextProperty, "Ok");
                popUpLayout.SetValue(PopUpLayoutView.PopUpLayoutHeaderTitleProperty, "Make A Claim Page Message");
                popUpLayout.SetBinding(PopUpLayoutView.PopUpLayoutMessageProperty, new Binding("ViewModelProcessMessage"));
                detailsLayout.Children.Add(popUpLayout);

                grid.Children.Add(detailsLayout);

                // Receipt source column
                var sourceLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill
                };
                Grid.SetColumn(sourceLayout, 1);
                Grid.SetRow(sourceLayout, 0);

                sourceLayout.Children.Add(new Label
                {
                    Text = "Get Receipt",
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    Margin = new Thickness(0d, 5d, 0d, 0d)
                });

                // These three commands resolve against the claim item, not the page's view model,
                // so the item must expose OpenFilePicker, OpenPhotoPickerDialogue and
                // OpenCameraDialogue.
                sourceLayout.Children.Add(CreateSourceButton("File", "OpenFilePicker", "\uF574", primaryColor));
                sourceLayout.Children.Add(CreateSourceButton("Photo", "OpenPhotoPickerDialogue", "\uF1C5", primaryColor));
                sourceLayout.Children.Add(CreateSourceButton("Camera", "OpenCameraDialogue", "\uF030", primaryColor));

                grid.Children.Add(sourceLayout);
                content.Children.Add(grid);

                // Preview and remove
                var footer = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(2d, 0d, 0d, 2d)
                };
                // Only Android and iOS get a margin here; any other platform keeps the footer's
                // default margin.
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        footer.Margin = new Thickness(1d, 0d, 0d, 0d);
                        break;
                    case Device.iOS:
                        footer.Margin = new Thickness(1d, 5d, 0d, 0d);
                        break;
                }

                var previewFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(1d, 1d, 1d, 1d)
                };
                // The frame and the image inside it are both bound to IsCameraOperating, so the
                // preview shows only while that property is true.
                previewFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCameraOperating"));

                var previewImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HeightRequest = 75d
                };
                previewImage.SetBinding(Image.SourceProperty, new Binding("SelectedFileImageSource"));
                previewImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCameraOperating"));
                previewFrame.Content = previewImage;
                footer.Children.Add(previewFrame);

                var removeButton = new Button
                {
                    Text = "Remove",
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0d, 5d, 0d, 0d),
                    VerticalOptions = LayoutOptions.End,
                    ImageSource = new FontImageSource
                    {
                        FontFamily = "FontAwesome5154Solid",
                        Color = Color.White,
                        Glyph = "\uF1F8",
                        Size = Device.GetNamedSize(NamedSize.Small, typeof(Button))
                    }
                };
                // The claim item does not hold the remove command. The relative source walks up
                // the visual tree to the first ancestor whose binding context is a
                // MakeAClaimViewModel and takes RemoveClaimItem from it.
                removeButton.SetBinding(Button.CommandProperty, new Binding(
                    "RemoveClaimItem",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MakeAClaimViewModel))));
                // The path "." passes the item's own binding context, so the page-level command
                // knows which claim item to remove.
                removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                footer.Children.Add(removeButton);

                content.Children.Add(footer);

                accordionItem.Content = content;
                return accordionItem;
            }

            /// <summary>
            /// Builds one uniformly styled source button with the given text, glyph and background
            /// colour. The button's command is looked up by name on whatever binding context the
            /// button inherits.
            /// </summary>
            private static Button CreateSourceButton(string text, string commandPath, string glyph, Color backgroundColor)
            {
                var button = new Button
                {
                    Margin = new Thickness(0d, 2d, 0d, 0d),
                    Text = text,
                    BackgroundColor = backgroundColor,
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                    Padding = new Thickness(5d, 1d, 1d, 1d),
                    ImageSource = new FontImageSource
                    {
                        FontFamily = "FontAwesome5154Solid",
                        Color = Color.White,
                        Glyph = glyph,
                        Size = Device.GetNamedSize(NamedSize.Small, typeof(Button))
                    }
                };
                // The binding has no explicit source, so commandPath is resolved against the claim
                // item that the surrounding accordion item is bound to.
                button.SetBinding(Button.CommandProperty, new Binding(commandPath));
                return button;
            }
        }
    }
}
