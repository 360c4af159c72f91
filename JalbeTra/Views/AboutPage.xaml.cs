/*
 * Xamarin.Forms content page whose constructor just builds the layout declared in its XAML.
 */
using JalbeTra.ViewModels;
using Xamarin.Forms;

namespace JalbeTra.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
