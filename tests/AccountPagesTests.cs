/*
 * Drives the account pages through a freshly launched app that each test disposes at the end: the
 * update-password form, the About page and the app-version page. The password tests sign in as the
 * default user, fill the three fields by placeholder and check both the popup text and the
 * password stored in app.Data; the About and version tests check the shown version and the address
 * the device last opened.
 */
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

public class UpdatePasswordTests
{
    /// <summary>
    /// SignInAndGoTo is given no user, so the default user signs in, whose stored password
    /// Passw0rd! is the current password the cases below use.
    /// </summary>
    static RunningApp OpenUpdatePassword() => new RunningApp().Launch().SignInAndGoTo("//UpdatePassword");

    static void Submit(RunningApp app, string current, string newPassword, string confirm)
    {
        app.Type(e => e.Placeholder == "Current Password", current);
        app.Type(e => e.Placeholder == "New Password", newPassword);
        app.Type(e => e.Placeholder == "Confirm Password", confirm);
        app.Tap("Submit");
    }

    [Fact]
    public void AGoodChangeIsStoredAndSignsOut()
    {
        using var app = OpenUpdatePassword();
        // The new password meets every rule: eight characters, an uppercase and a lowercase
        // letter, a digit, a symbol, and a matching confirmation.
        Submit(app, "Passw0rd!", "Abcdef1!", "Abcdef1!");
        app.WaitForLocation("//LoginPage");
        // A successful change signs out: the stored token is gone, and the next sign-in must use
        // the new password.
        Assert.Null(RunningApp.StoredToken());
        Assert.Equal("Abcdef1!", app.Data.Employees.Single(e => e.UserName == "anna").Password);
        app.SignIn(password: "Abcdef1!");
        app.WaitForLocation("//Welcome");
    }

    [Fact]
    public void EachRuleAndAWrongCurrentPasswordGiveTheirMessage()
    {
        using var app = OpenUpdatePassword();
        const string rules = "Update password process failed! Error message: New and Confirm passwords should match; new password has atleast 8 chracters; at least one uppercase letter, one lowercase letter, one number, and one symbol";
        foreach (var (current, newPassword, confirm, message) in new[]
        {
            ("", "Abcdef1!", "Abcdef1!", "Update password process failed! Error message: Current password is missing"),
            ("Passw0rd!", "Abcdef1!", "Abcdef1?", rules),
            ("Wrong0ne!", "Abcdef1!", "Abcdef1!", "Update password process failed! \nPlease check that the current password is correct.".Replace("\n", System.Environment.NewLine)),
            ("Passw0rd!", "abcdef1!", "abcdef1!", rules),
            ("Passw0rd!", "rainy2027", "rainy2027", rules),
        })
        {
            // Closes the popup left by the previous case, so the wait below cannot pass on an old
            // message.
            app.ClosePopup();
            // Cases in order: an empty current password, a confirmation that differs, a current
            // password the server rejects, a new password with no uppercase letter, and one with
            // neither uppercase nor symbol. Each needs its own message; the rules message must
            // match the popup character for character, so it is kept exactly as the app words it.
            Submit(app, current, newPassword, confirm);
            app.WaitFor(() => app.PopupMessage == message, message);
        }
        // None of the refused attempts changed the stored password.
        Assert.Equal("Passw0rd!", app.Data.Employees.Single(e => e.UserName == "anna").Password);
    }
}

public class AboutTests
{
    [Fact]
    public void AboutShowsTheInstalledVersionAndOpensTheBooklet()
    {
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        app.Tap("About");
        app.WaitForLocation("//AboutPage");
        // The version label comes from AppInfo.VersionString, the versionName of
        // AndroidManifest.xml, which the test expects to be 1.1.
        Assert.Contains("v 1.1", app.All<Label>().Select(l => l.Text));
        app.Tap("Download Employee Booklet");
        // Launcher records every opened address in DeviceUser.LastOpened, which is how the tap is
        // seen.
        app.WaitFor(() => DeviceUser.LastOpened == "https://portal.claims-provider.example/content/docs/client/employee-hsa-booklet.pdf", "the booklet");
    }
}

public class AppVersionTests
{
    [Fact]
    public void AppVersionShowsTheVersionsOpensTheStoreAndSignsOut()
    {
        using var app = new RunningApp();
        // Set before Launch so the app reads it; the key is Android because DeviceInfo.Platform
        // reports Android, and leaving the installed 1.1 out of the list sends sign-in to
        // //AppVersionPage instead of //Welcome.
        app.Data.SupportedVersions["Android"] = new() { "0.9", "1.0" };
        app.Launch().SignIn();
        app.WaitForLocation("//AppVersionPage");
        var labels = app.All<Label>().Select(l => l.Text).ToList();
        Assert.Contains("Installed Version 1.1", labels);
        Assert.Contains("Supported Versions 0.9, 1.0", labels);

        app.Tap("Go to App Store");
        app.WaitFor(() => DeviceUser.LastOpened == "https://play.google.com", "the store");

        // The back button does not leave this page; it answers with the upgrade suggestion, read
        // at once without waiting.
        RunningApp.OnMain(() => app.Page.SendBackButtonPressed());
        Assert.StartsWith("We suggest upgrading the app", app.PopupMessage);

        app.Tap("Logout");
        app.WaitForLocation("//LoginPage");
        Assert.Null(RunningApp.StoredToken());
    }
}
