/*
 * Code-behind for the sign-in page: it resolves its view model from AppContainer, binds it before
 * building the XAML, and tells it whenever the page appears.
 */
using JalbeTra.Bootstrap;
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private LoginViewModel viewModel;

        public LoginPage()
        {
            viewModel = AppContainer.Resolve<LoginViewModel>();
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
