/*
 * Builds the claim-submission success page, taking its view model from the app's dependency
 * container and using it as the binding source for the XAML layout.
 */
using Autofac;
using JalbeTra.Bootstrap;
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimSubmissionSuccessPage : ContentPage
    {
        private ClaimSubmissionSuccessViewModel viewModel;
        public ClaimSubmissionSuccessPage() 
        {
            viewModel = AppContainer.Resolve<ClaimSubmissionSuccessViewModel>();
            // Assigned before InitializeComponent, so the XAML elements inherit this context as
            // soon as they are created.
            BindingContext = viewModel;
            InitializeComponent();
        }
    }
}
