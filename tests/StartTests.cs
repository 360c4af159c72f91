/*
 * Drives the whole app through a RunningApp harness to check where start-up routes, how sign-in
 * behaves and which flyout entries appear. Each test owns one RunningApp inside a using block, so
 * it is disposed when the test ends. Setup such as a stored token, the supported-version list or
 * going offline must happen before Launch, or before the action it should affect. Results are
 * polled through WaitFor and WaitForLocation rather than asserted once. Shell state is read inside
 * RunningApp.OnMain.
 */
using System;
using System.Linq;
using JalbeTra.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

public class StartTests
{
    [Fact]
    public void WithNoStoredTokenTheLauncherLandsOnLoginPage()
    {
        // Launch returns the same app, so it can be chained. With no token stored, the Shell
        // should route to the login page and bind a LoginViewModel.
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        Assert.IsType<LoginViewModel>(app.Page.BindingContext);
    }

    [Fact]
    public void AStoredTokenWithRememberMeOpensWelcome()
    {
        using var app = new RunningApp();
        // The token is stored before Launch because the routing decision is checked at start-up.
        app.StoreToken(rememberMe: true);
        app.Launch().WaitForLocation("//Welcome");
    }

    [Fact]
    public void AStoredTokenWithoutRememberMeIsRemovedAndLoginShown()
    {
        using var app = new RunningApp();
        app.StoreToken(rememberMe: false);
        app.Launch().WaitForLocation("//LoginPage");
        // Removal is polled on its own, so the test does not depend on whether it finishes before
        // or after the login page appears.
        app.WaitFor(() => RunningApp.StoredToken() == null, "the token to be removed");
    }

    [Fact]
    public void AnExpiredStoredTokenCountsAsNone()
    {
        using var app = new RunningApp();
        // The expiry is an RFC 1123 ("R") string one minute in the past, so even a remember-me
        // token must lead to login.
        app.StoreToken(rememberMe: true, expires: DateTime.UtcNow.AddMinutes(-1).ToString("R"));
        app.Launch().WaitForLocation("//LoginPage");
    }

    [Fact]
    public void AnUnsupportedInstalledVersionDisablesTheFlyoutAndOpensAppVersionPage()
    {
        using var app = new RunningApp();
        // Only "0.9" is listed as supported for Android, so the launched version should count as
        // unsupported.
        app.Data.SupportedVersions["Android"] = new() { "0.9" };
        app.StoreToken(rememberMe: true);
        app.Launch().WaitForLocation("//AppVersionPage");
        Assert.Equal(FlyoutBehavior.Disabled, RunningApp.OnMain(() => Shell.Current.FlyoutBehavior));
    }
}

public class SignInTests
{
    [Fact]
    public void GoodCredentialsWithRememberMeOpenWelcomeAndStoreTheToken()
    {
        using var app = new RunningApp().Launch();
        app.SignIn(rememberMe: true);
        app.WaitForLocation("//Welcome");
        Assert.True(RunningApp.StoredToken().RememberMe);
    }

    [Fact]
    public void AWrongPasswordShowsTheServersReasonInThePopup()
    {
        using var app = new RunningApp().Launch();
        app.SignIn(password: "wrong");
        app.WaitFor(() => app.PopupMessage != null, "the popup");
        Assert.StartsWith("Login failed! Error message: Please ensure that your username, and password are correct.", app.PopupMessage);
        Assert.Null(RunningApp.StoredToken());
    }

    [Fact]
    public void OfflineSignInShowsNoInternet()
    {
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        // Going offline only after the login page is shown means only the sign-in attempt sees no
        // connection, and the location must stay on login.
        DeviceUser.Online = false;
        app.SignIn();
        app.WaitFor(() => app.PopupMessage == "No internet connection!", "the popup");
        Assert.Equal("//LoginPage", app.Location);
    }

    /// <summary>.ci/run runs this once more under faketime on 5 January.</summary>
    [Fact]
    public void TheNewYearAnnouncementShowsOnlyFromTheFirstToTheTwelfthOfJanuary()
    {
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        // On 1 to 12 January the announcement must name the previous year; for example, in January
        // 2025 it reads "2024 claims". On any other date no popup may appear.
        if (DateTime.Now.Month == 1 && DateTime.Now.Day <= 12)
        {
            app.WaitFor(() => app.PopupMessage != null, "the announcement");
            Assert.StartsWith($"We are working hard to process {DateTime.Now.Year - 1} claims.", app.PopupMessage);
        }
        else
        {
            Assert.Null(app.PopupMessage);
        }
    }

    [Fact]
    public void TheEyeTogglesWhetherThePasswordIsHidden()
    {
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        var password = app.Find<Entry>(e => e.Placeholder == "Password");
        Assert.True(password.IsPassword);
        // Single assumes the page holds exactly one tap gesture recognizer, the eye, and throws if
        // it finds none or several.
        RunningApp.OnMain(() => app.All<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().Single().Command.Execute(null));
        Assert.False(password.IsPassword);
    }

    [Fact]
    public void TheAboutAndPortalButtonsOpenTheirPlaces()
    {
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        app.Tap("Employee Web Portal");
        // Opening the portal is checked through DeviceUser.LastOpened, since it causes no Shell
        // navigation.
        app.WaitFor(() => DeviceUser.LastOpened == "https://portal.example/User/Login", "the portal to open");
        app.Tap("About");
        app.WaitForLocation("//AboutPage");
    }
}

public class MenuTests
{
    /// <summary>
    /// Flattens the Shell's flyout groups into one array that holds both shell items and menu
    /// items.
    /// </summary>
    static Element[] Flyout() => RunningApp.OnMain(() => ((IShellController)Shell.Current).GenerateFlyoutGrouping().SelectMany(g => g).ToArray());

    /// <summary>
    /// The cast to BaseShellItem requires every flyout element to derive from it.
    /// </summary>
    static string[] Visible() => Flyout().Select(e => ((BaseShellItem)e).Title).ToArray();

    [Fact]
    public void SignInShowsTheSignedInMenuAndLogoutSignsOut()
    {
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        Assert.Equal(new[] { "Login", "About" }, Visible());

        app.SignIn();
        app.WaitForLocation("//Welcome");
        Assert.Contains("Benefits Summary", Visible());
        Assert.Contains("Logout", Visible());
        Assert.DoesNotContain("Login", Visible());

        // The flyout's single menu item is taken to be Logout. Activating it should clear the
        // stored token and restore the signed-out menu.
        RunningApp.OnMain(() => Flyout().OfType<IMenuItemController>().Single().Activate());
        app.WaitForLocation("//LoginPage");
        Assert.Null(RunningApp.StoredToken());
        Assert.Equal(new[] { "Login", "About" }, Visible());
    }
}
