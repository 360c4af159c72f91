/*
 * Code-behind that builds the XAML and then binds a new ItemDetailViewModel rather than one
 * resolved from a container.
 */
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailPage : ContentPage
    {
        public ItemDetailPage()
        {
            InitializeComponent();
            BindingContext = new ItemDetailViewModel();
        }
    }
}
