/*
 * Android launcher activity: it starts Xamarin.Essentials and Xamarin.Forms, loads the shared App,
 * and passes permission replies back to Essentials.
 */
using Android.App;
using Android.OS;
using Android.Runtime;

namespace JalbeTra.Droid
{
    [Activity(Label = "JalbeTra", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both Init calls come before LoadApplication, because Xamarin.Forms pages need the
            // Forms platform services when App builds them.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Essentials waits for this callback to finish its permission requests.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
