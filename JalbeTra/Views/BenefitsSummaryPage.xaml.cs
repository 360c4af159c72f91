using JalbeTra.Bootstrap;
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BenefitsSummaryPage : ContentPage
    {
        private BenefitsSummaryViewModel viewModel;

        public BenefitsSummaryPage()
        {
            // Must run before BindingContext is set so the XAML bindings exist when the view model
            // is attached.
            InitializeComponent();

            //resolve the View model from the ioc container
            viewModel = AppContainer.Resolve<BenefitsSummaryViewModel>();
            //Bind the View model with XAMl
            BindingContext = viewModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to this page reloads the balances; async void
            // means an exception thrown here is not observed by any caller.
            await viewModel.GetBenefitsSummary();
        }
    }
}
