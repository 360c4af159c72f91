using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JalbeTra.ApiClient;
using JalbeTra.Services.General;
using Microsoft.AspNetCore.Builder;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The API stand-in on a free 127.0.0.1 port with fresh seeded data, a fresh device, and the app
/// started the way the launcher starts it; the test acts on it as a person would.
/// </summary>
public sealed class RunningApp : IDisposable
{
    readonly WebApplication api;

    public ClaimsData Data { get; } = ClaimsData.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));

    public FormsAppCompatActivity Activity { get; private set; }

    public RunningApp()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        api = ClaimsApi.Build(new[] { "--urls", url }, Data);
        api.StartAsync().Wait();
        Environment.SetEnvironmentVariable("CC_API_URL", url);
        DeviceUser.DataFolder = Directory.CreateTempSubdirectory().FullName;
        DeviceUser.Online = true;
        DeviceUser.ChosenFile = null;
        DeviceUser.GrantsPermissions = true;
    }

    /// <summary>A token from the server, stored on the device as a sign-in left it.</summary>
    public Token StoreToken(bool rememberMe, string expires = null)
    {
        var token = new ApiClientBearerAuth("Passw0rd!", "anna", Environment.GetEnvironmentVariable("CC_API_URL")).GetAuthToken().Result;
        token.RememberMe = rememberMe;
        token.Expires = expires ?? token.Expires;
        new AppUserService().SaveAuthTokenToSecureStorage(token).Wait();
        return token;
    }

    public static Token StoredToken()
    {
        var json = SecureStorage.GetAsync("auth_token").Result;
        return json == null ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<Token>(json);
    }

    public RunningApp Launch()
    {
        Activity = (FormsAppCompatActivity)AndroidLauncher.Launch();
        return this;
    }

    public static T OnMain<T>(Func<T> func)
    {
        T result = default;
        Android.App.Application.SynchronizationContext.Send(_ => result = func(), null);
        return result;
    }

    public static void OnMain(Action action) => OnMain(() => { action(); return 0; });

    public string Location => OnMain(() => Shell.Current.CurrentState.Location.ToString());

    public Page Page => OnMain(() => Activity.ShownPage);

    public TViewModel ViewModel<TViewModel>() => OnMain(() => (TViewModel)Activity.ShownPage.BindingContext);

    public void WaitFor(Func<bool> condition, string what)
    {
        for (var deadline = DateTime.Now.AddSeconds(20); DateTime.Now < deadline; Thread.Sleep(50))
            if (OnMain(condition)) return;
        Assert.Fail($"Timed out waiting for {what}; at {Location}");
    }

    public void WaitForLocation(string location) => WaitFor(() => Shell.Current.CurrentState.Location.ToString() == location && Activity.ShownPage != null, location);

    public IEnumerable<T> All<T>(Element root = null) => OnMain(() => Descendants(root ?? Activity.ShownPage).OfType<T>().ToList());

    public T Find<T>(Func<T, bool> match) where T : Element => All<T>().First(match);

    static IEnumerable<Element> Descendants(Element element) =>
        new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));

    /// <summary>The message the page's popup shows, or null while it is closed.</summary>
    public string PopupMessage => OnMain(() => All<JalbeTra.CustomControls.PopUpLayoutView>().Where(p => p.IsOpen).Select(p => p.PopUpLayoutMessage).FirstOrDefault());

    /// <summary>Closes the open popup as its close button does.</summary>
    public void ClosePopup() => OnMain(() => All<JalbeTra.CustomControls.PopUpLayoutView>().Where(p => p.IsOpen).ToList().ForEach(p => p.IsOpen = false));

    /// <summary>For each change to the list, whether it came on the main thread, as a phone's list view needs.</summary>
    public static List<bool> ChangeThreads(INotifyCollectionChanged list)
    {
        var onMain = new List<bool>();
        list.CollectionChanged += (sender, e) => { lock (onMain) onMain.Add(Android.OS.Looper.MainLooper.IsCurrentThread); };
        return onMain;
    }

    /// <summary>Waits, as a person does, until the button is enabled, then taps it.</summary>
    public void Tap(Button button) => WaitFor(() => button.IsEnabled && Click(button), $"{button.Text} to be enabled");

    static bool Click(IButtonController button)
    {
        button.SendClicked();
        return true;
    }

    public void Tap(string buttonText) => Tap(Find<Button>(b => b.Text == buttonText));

    public void Type(Func<Entry, bool> match, string text) => OnMain(() => Find(match).Text = text);

    public void SignIn(string userName = "anna", string password = "Passw0rd!", bool rememberMe = false)
    {
        WaitForLocation("//LoginPage");
        Type(e => e.Placeholder == "User Name", userName);
        Type(e => e.Placeholder == "Password", password);
        OnMain(() => All<CheckBox>().Single().IsChecked = rememberMe);
        Tap("Login");
    }

    /// <summary>Signs in, waits for Welcome, then goes to the route and waits until its location is shown.</summary>
    public RunningApp SignInAndGoTo(string route, string location = null)
    {
        SignIn();
        WaitForLocation("//Welcome");
        OnMain(() => Shell.Current.GoToAsync(route));
        WaitForLocation(location ?? route);
        return this;
    }

    public void Dispose()
    {
        if (Activity != null) OnMain(() => Activity.PerformStop());
        api.StopAsync().Wait();
    }
}
