/*
 * Code-behind for a page whose view model is resolved from AppContainer and is told each time the
 * page appears.
 */
using JalbeTra.Bootstrap;
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDocumentsPage : ContentPage
    {
        private ClaimDocumentsViewModel viewModel;

        public ClaimDocumentsPage()
        {
            // The binding context is set before InitializeComponent, so XAML bindings resolve
            // against the view model as the elements are built.
            viewModel = AppContainer.Resolve<ClaimDocumentsViewModel>();
            BindingContext = viewModel;

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            viewModel.OnAppearing();
            base.OnAppearing();
        }
    }
}
