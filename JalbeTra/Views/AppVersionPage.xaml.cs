using System;
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    /// <summary>
    /// Represents the a page for App Version.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppVersionPage : ContentPage
    {
        private AppVersionViewModel viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppVersionPage"/> class.
        /// </summary>
        public AppVersionPage()
        {
            InitializeComponent();
            // Resolved from the container before BindingContext is set, so every binding in the
            // page, including the popup, reads this instance.
            this.viewModel = JalbeTra.Bootstrap.AppContainer.Resolve<AppVersionViewModel>();
            this.BindingContext = this.viewModel;
        }

        /// <summary>
        /// Notifies the view model that the back button was pressed and lets the default back navigation proceed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            this.viewModel.OnBackButtonClicked();
            // Returning false leaves the default back navigation in place, so the view model is
            // only notified and cannot cancel leaving this page.
            return false;
        }
    }
}
