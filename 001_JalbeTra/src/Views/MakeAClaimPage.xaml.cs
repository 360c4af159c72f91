using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalbeTra.CustomControls;
using JalbeTra.ViewModels;
using JalbeTra.Bootstrap;

namespace JalbeTra.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MakeAClaimPage : ContentPage
    {
        MakeAClaimViewModel viewModel;
        public MakeAClaimPage()
        {
            // The view model is resolved and set as BindingContext before InitializeComponent, so
            // the XAML bindings find their source as soon as they are created.
            viewModel = AppContainer.Resolve<MakeAClaimViewModel>();
            BindingContext = viewModel;
            InitializeComponent();
        }

        #region Overrides
        /// <summary>
        /// The view model hears of appearing and disappearing before the base handler runs.
        /// </summary>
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

        #endregion Overrides
    }
}
