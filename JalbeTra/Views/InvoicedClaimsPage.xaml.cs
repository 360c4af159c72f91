/*
 * Code-behind that resolves its view model from AppContainer, binds to it before building the
 * XAML, and passes the page's appearing and disappearing on to it, so the view model can start and
 * stop work with the page.
 */
using JalbeTra.Bootstrap;
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoicedClaimsPage : ContentPage
    {
        private InvoicedClaimsViewModel viewModel;

        public InvoicedClaimsPage()
        {
            viewModel = AppContainer.Resolve<InvoicedClaimsViewModel>();
            BindingContext = viewModel;

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            viewModel.OnAppearing();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            viewModel.OnDisappearing();
            base.OnDisappearing();
        }
    }
}
