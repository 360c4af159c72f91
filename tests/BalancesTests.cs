/*
 * Checks the signed-in landing page and the benefits summary against the amounts in the test data:
 * the welcome name and balances, which plan tiles show, that a tile navigates, the offline popup,
 * and the message when the employee lookup fails.
 */
using System.Linq;
using JalbeTra.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

public class WelcomeTests
{
    [Fact]
    public void WelcomeShowsTheNameAndTheAvailableAmountsThatTheServerComputes()
    {
        using var app = new RunningApp().Launch();
        app.SignIn();
        app.WaitForLocation("//Welcome");
        app.WaitFor(() => app.All<Label>().Any(l => l.Text == "Welcome Anna!"), "the name");
        var labels = app.All<Label>().Select(l => l.Text).ToList();
        // Formatted with "C" in the current culture, so the check holds on any machine; 1370 and
        // 450 are the available HSA and wellness amounts shown on the summary.
        Assert.Contains(1370m.ToString("C"), labels);
        Assert.Contains(450m.ToString("C"), labels);
    }

    [Fact]
    public void AnEmployeeWithOnePlanSeesOnlyItsTile()
    {
        using var app = new RunningApp().Launch();
        app.SignIn("ben");
        app.WaitForLocation("//Welcome");
        // Waits for the name first, so the plan flags below are read after the employee has
        // loaded.
        app.WaitFor(() => app.ViewModel<WelcomeViewModel>().Name == "Ben", "the name");
        var viewModel = app.ViewModel<WelcomeViewModel>();
        Assert.True(viewModel.HasHsaComponent);
        Assert.False(viewModel.HasWellnessComponent);
        // The tile is the label's parent; the check passes when that parent is no View or is
        // hidden.
        Assert.False(app.Find<Label>(l => l.Text == "Wellness Benefits").Parent is View tile && tile.IsVisible);
    }

    [Fact]
    public void ATileOpensItsPage()
    {
        using var app = new RunningApp().Launch();
        app.SignIn();
        app.WaitForLocation("//Welcome");
        RunningApp.OnMain(() =>
        {
            // A tile's tap is a TapGestureRecognizer on the label's parent; running its command
            // with its parameter on the main thread does what a tap does.
            var recognizer = (TapGestureRecognizer)((View)app.Find<Label>(l => l.Text == "Claim History").Parent).GestureRecognizers.Single();
            recognizer.Command.Execute(recognizer.CommandParameter);
        });
        app.WaitForLocation("//InvoicedClaims");
    }

    [Fact]
    public void OfflineWelcomeShowsNoInternet()
    {
        using var app = new RunningApp();
        // A remembered token lets Launch go straight to //Welcome, and going offline first means
        // the very first load sees NetworkAccess.None.
        app.StoreToken(rememberMe: true);
        DeviceUser.Online = false;
        app.Launch().WaitForLocation("//Welcome");
        app.WaitFor(() => app.PopupMessage == "No internet connection!", "the popup");
    }
}

public class BenefitsSummaryTests
{
    [Fact]
    public void TheSummaryShowsEachPlansAmountsAsTheServerHasThem()
    {
        using var app = new RunningApp().Launch().SignInAndGoTo("//BenefitsSummary");
        app.WaitFor(() => app.ViewModel<BenefitsSummaryViewModel>().CurrentYearTotalHsaAmount == 1500m, "the amounts");
        var summary = app.ViewModel<BenefitsSummaryViewModel>();
        // The numbers agree with total plus carry-over minus pending minus claims: 1500 + 100 − 80
        // − 150 = 1370, and 500 + 0 − 0 − 50 = 450.
        Assert.Equal(new[] { 1500m, 100m, 80m, 150m, 1370m }, new[] { summary.CurrentYearTotalHsaAmount, summary.CurrentYearHsaCarryOverAmount, summary.CurrentYearHsaPendingAmount, summary.CurrentYearHsaClaimsAmount, summary.CurrentYearTotalAvailableHsaAmount });
        Assert.Equal(new[] { 500m, 0m, 0m, 50m, 450m }, new[] { summary.CurrentYearTotalWellnessAmount, summary.CurrentYearWellnessCarryOverAmount, summary.CurrentYearWellnessPendingAmount, summary.CurrentYearWellnessClaimsAmount, summary.CurrentYearTotalAvailableWellnessAmount });
        // The page writes amounts as "$ " and two decimals, not in the culture's currency format.
        Assert.Contains("$ 1370.00", app.All<Label>().Select(l => l.Text));
    }

    [Fact]
    public void AFailedEmployeeCallAsksToSignInAgain()
    {
        using var app = new RunningApp().Launch();
        app.SignIn();
        app.WaitForLocation("//Welcome");
        // Clearing the user's employee record after sign-in makes the next employee call, made by
        // the summary page, fail.
        app.Data.Employees.Single(e => e.UserName == "anna").Employee = null;
        RunningApp.OnMain(() => Shell.Current.GoToAsync("//BenefitsSummary"));
        app.WaitFor(() => app.PopupMessage?.Contains("try logout and login again") == true, "the popup");
    }
}
