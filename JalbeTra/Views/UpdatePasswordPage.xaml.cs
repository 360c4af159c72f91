using JalbeTra.Bootstrap;
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePasswordPage : ContentPage
    {
        private UpdatePasswordViewModel viewModel;

        public UpdatePasswordPage()
        {
            // The view model comes from the app container and is bound before InitializeComponent,
            // so the XAML bindings attach to it as they are created.
            viewModel = AppContainer.Resolve<UpdatePasswordViewModel>();
            BindingContext = viewModel;

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // This runs on every appearance, before the base handler, passing the page's lifecycle
            // to the view model.
            viewModel.OnAppearing();

            base.OnAppearing();
        }
    }
}
