using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MakeAClaimPage : ContentPage
    {
        public MakeAClaimPage()
        {
            // Builds the compiled XAML layout; its bindings resolve against whatever
            // BindingContext is assigned.
            InitializeComponent();
        }
    }
}
