/*
 * Builds the Shell from its XAML and binds it to the navigation view model it receives.
 */
using JalbeTra.ViewModels;
using JalbeTra.Views;
using Xamarin.Forms;

namespace JalbeTra
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell(NavigationViewModel navigationViewModel)
        {
            InitializeComponent();
            
            // Bindings declared in the Shell's XAML resolve against this view model.
            BindingContext = navigationViewModel;
        }
    }
}
