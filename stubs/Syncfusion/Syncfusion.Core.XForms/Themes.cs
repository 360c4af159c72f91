// Stand-in for Syncfusion.Core.XForms (not served; a paid licence): the theme dictionaries that
// App.xaml merges. They hold no resources of their own.
using Xamarin.Forms;

namespace Syncfusion.XForms.Themes
{
    public class SyncfusionThemeDictionary : ResourceDictionary { }

    public class DarkTheme : ResourceDictionary { }
}
