/*
 * Shows a welcome page bound to a view model from the app container, and asks that view model to
 * load the benefits summary each time the page appears.
 */
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalbeTra.Bootstrap;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : ContentPage
    {
        WelcomeViewModel viewModel;
        public WelcomePage()
        {            
            viewModel = AppContainer.Resolve<WelcomeViewModel>();
            // The context is set before InitializeComponent, so bindings built from the XAML
            // already have the view model as their source.
            BindingContext = viewModel;
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await viewModel.GetBenefitsSummary();            
        }
    }
}
