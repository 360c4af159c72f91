/*
 * Tests the claim form: adding items to an accordion and filling them as a person would, the order
 * of item checks, balance limits, a refused upload, eligibility messages, and how receipts are
 * picked and sent. Receipts are written to fresh temporary folders and handed to the device
 * through DeviceUser.ChosenFile, which the next File, Photo or Camera tap takes and clears. Most
 * tests start from the default user's HSA balance of 1370, and a submitted claim is read back from
 * app.Data.Claims.
 */
using System;
using System.IO;
using System.Linq;
using JalbeTra.ViewModels;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Accordion;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

public class MakeAClaimTests
{
    /// <summary>
    /// Just a PDF header and end marker; the content is compared byte for byte after submission.
    /// </summary>
    static readonly byte[] Pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");

    static string Receipt(string name, byte[] content)
    {
        // A new folder per receipt lets names repeat, and keeps each name as given, since the
        // stored FileName is checked.
        var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
        File.WriteAllBytes(path, content);
        return path;
    }

    static RunningApp OpenMakeAClaim(Action<RunningApp> arrange = null)
    {
        var app = new RunningApp();
        arrange?.Invoke(app);
        app.Launch().SignInAndGoTo("//MakeAClaim");
        // The 1370 balance holds only for unchanged data; tests that arrange other data wait for
        // their own balance or message.
        if (arrange == null)
            app.WaitFor(() => app.ViewModel<MakeAClaimViewModel>().ModelViewTotalAvailableAmount == 1370m, "the balance");
        return app;
    }

    static View[] ClaimItems(RunningApp app) => RunningApp.OnMain(() => app.Page.FindByName<SfAccordion>("AccordionClaimItems").Children.ToArray());

    /// <summary>Fills the newest claim item as a person does: type, amount, patient, receipt from the file chooser.</summary>
    static void FillNewestItem(RunningApp app, string expenseText, decimal amount, string patient, string receiptPath)
    {
        // The newest item is the accordion's last child.
        var item = ClaimItems(app).Last();
        var claim = RunningApp.OnMain(() => (ClaimDetailsViewModel)item.BindingContext);
        // Remembered so the wait below notices a new image source; the item's popup showing also
        // ends the wait.
        var shown = claim.SelectedFileImageSource;
        RunningApp.OnMain(() =>
        {
            var picker = app.All<Picker>(item).Single();
            // The expense is chosen by its shown Text, such as "Dental", while the claim stores
            // its value, "dental".
            picker.SelectedItem = picker.ItemsSource.Cast<JalbeTra.Models.ClaimExpense>().Single(e => e.Text == expenseText);
            app.All<SfNumericTextBox>(item).Single().Value = amount;
            app.All<Entry>(item).Single(e => e.Placeholder == "Patient Name").Text = patient;
        });
        DeviceUser.ChosenFile = receiptPath;
        app.Tap(app.All<Button>(item).Single(b => b.Text == "File"));
        app.WaitFor(() => claim.SelectedFileImageSource != shown || claim.ShowPopUp, "the receipt");
    }

    [Fact]
    public void AClaimWithAReceiptIsSubmittedAndShowsAsPending()
    {
        using var app = OpenMakeAClaim();
        app.Tap("Add New Claim Item");
        FillNewestItem(app, "Dental", 42.50m, "Anna Reyes", Receipt("receipt.pdf", Pdf));
        // The form's only checkbox must be checked before Submit.
        RunningApp.OnMain(() => app.Find<CheckBox>(c => true).IsChecked = true);
        app.Tap("Submit");

        app.WaitForLocation("//MakeAClaim/ClaimSubmissionSuccessPage");
        var claim = app.Data.Claims.Last();
        // An HSA claim is filed under plan PHSP with status ISS.
        Assert.Equal(("PHSP", "ISS"), (claim.PlanType, claim.Status));
        var detail = claim.Details.Single();
        Assert.Equal((42.50m, "dental", "Anna Reyes", "receipt.pdf"), (detail.Amount, detail.ExpenseType, detail.PatientName, detail.FileName));
        Assert.Equal(Pdf, detail.Content);

        app.Tap("View Available Benefits");
        app.WaitForLocation("//BenefitsSummary");
        // The pending HSA amount grows from 80 to 80 + 42.50 = 122.50.
        app.WaitFor(() => app.ViewModel<BenefitsSummaryViewModel>().CurrentYearHsaPendingAmount == 122.50m, "the claim to show as pending");
    }

    [Fact]
    public void AnEmployeeWithOnlyTheWellnessPlanClaimsFromIt()
    {
        // With only the CCW component, the wellness plan is selected, its balance of 450 shows,
        // and the eligible expenses are fitness and supportingdocs.
        using var app = OpenMakeAClaim(a => a.Data.Employees.Single(e => e.UserName == "anna").Components = "CCW");
        var viewModel = app.ViewModel<MakeAClaimViewModel>();
        app.WaitFor(() => viewModel.ModelViewTotalAvailableAmount == 450m, "the wellness balance");
        Assert.True(viewModel.IsCcwClaimingSelected);
        app.Tap("Add New Claim Item");
        Assert.Equal(new[] { "fitness", "supportingdocs" }, viewModel.Items.Single().EligibleExpenses.Select(e => e.Value));
    }

    static string ItemMessage(RunningApp app) => RunningApp.OnMain(() => ((ClaimDetailsViewModel)ClaimItems(app).Last().BindingContext).ViewModelProcessMessage);

    [Fact]
    public void ItemsAreCheckedInOrderBeforeAnotherCanBeAdded()
    {
        using var app = OpenMakeAClaim();
        app.Tap("Add New Claim Item");
        var item = ClaimItems(app).Single();
        var claim = RunningApp.OnMain(() => (ClaimDetailsViewModel)item.BindingContext);
        // Applies a change, taps Add, and expects no new item but the message for the first rule
        // the item still breaks.
        void Expect(string message, Action<ClaimDetailsViewModel> change)
        {
            RunningApp.OnMain(() => change(claim));
            app.Tap("Add New Claim Item");
            Assert.Single(ClaimItems(app));
            Assert.Equal(message, ItemMessage(app));
        }
        Expect("Item 001 -- Patient Name is required", c => { });
        Expect("Item 001 -- Amount cannot be less than zero", c => c.PatientName = "Anna Reyes");
        Expect("Item 001 -- Type of expense cannot be empty", c => c.Amount = 0m);
        // With dental, zero is refused; supportingdocs allows zero but then asks for a receipt.
        Expect("Item 001 -- Amount cannot be zero, unless uploading supporting document", c => c.SelectedExpenseType = c.EligibleExpenses.Single(e => e.Value == "dental"));
        Expect("Item 001 -- Please choose a receipt; use camera or local file", c => c.SelectedExpenseType = c.EligibleExpenses.Single(e => e.Value == "supportingdocs"));
    }

    [Fact]
    public void OnlyTheNewestItemIsActiveAndRemovingRenumbersAndRetotals()
    {
        using var app = OpenMakeAClaim();
        foreach (var amount in new[] { 10m, 20m, 30m })
        {
            app.Tap("Add New Claim Item");
            FillNewestItem(app, "Dental", amount, "Anna Reyes", Receipt($"r{amount}.pdf", Pdf));
        }
        var claims = RunningApp.OnMain(() => ClaimItems(app).Select(i => (ClaimDetailsViewModel)i.BindingContext).ToArray());
        // Only the newest item stays active for editing.
        Assert.Equal(new[] { false, false, true }, claims.Select(c => c.IsActive));
        var viewModel = app.ViewModel<MakeAClaimViewModel>();
        // 1370 − (10 + 20 + 30) = 1310.
        Assert.Equal(1310m, viewModel.ModelViewTotalAvailableAmount);

        app.Tap(app.All<Button>(ClaimItems(app)[1]).Single(b => b.Text == "Remove"));
        // Removing the second item renumbers the rest to 1 and 2 and leaves 10 + 30 = 40, so 1370
        // − 40 = 1330.
        Assert.Equal(new[] { (1, 10m), (2, 30m) }, viewModel.Items.Select(c => (c.SrNo, c.Amount.Value)));
        Assert.Equal(1330m, viewModel.ModelViewTotalAvailableAmount);
        Assert.Equal(40m, viewModel.ModelViewAllItemsAmount);

        // Switching plan drops every item and shows the wellness balance.
        RunningApp.OnMain(() => app.Find<RadioButton>(r => r.Value.Equals(JalbeTra.Contracts.Enums.CalriRenPlanComponent.CCW)).IsChecked = true);
        Assert.Empty(ClaimItems(app));
        Assert.Equal(450m, viewModel.ModelViewTotalAvailableAmount);
    }

    [Fact]
    public void TheBalanceLimitsWhatCanBeAddedAndSubmitted()
    {
        using var app = OpenMakeAClaim();
        var viewModel = app.ViewModel<MakeAClaimViewModel>();
        RunningApp.OnMain(() => app.Find<CheckBox>(c => true).IsChecked = true);
        app.Tap("Submit");
        Assert.Equal("Please add at least one claim item", app.PopupMessage);

        app.Tap("Add New Claim Item");
        FillNewestItem(app, "Dental", 1370m, "Anna Reyes", Receipt("r.pdf", Pdf));
        // An item for the whole 1370 leaves 0, so no further item can be added.
        Assert.False(viewModel.CanAddNewItem);
        Assert.False(app.Find<Button>(b => b.Text == "Add New Claim Item").IsEnabled);

        RunningApp.OnMain(() => viewModel.Items.Single().Amount = 1400m);
        // 1370 − 1400 = −30; the submit is refused and the count stays at the 5 claims the data
        // started with.
        Assert.Equal(-30m, viewModel.ModelViewTotalAvailableAmount);
        app.Tap("Submit");
        Assert.Equal("Claimed amount is more than the available amount", app.PopupMessage);
        Assert.Equal(5, app.Data.Claims.Count);
    }

    [Fact]
    public void AClaimTheServerRefusesKeepsTheItems()
    {
        using var app = OpenMakeAClaim();
        app.Tap("Add New Claim Item");
        FillNewestItem(app, "Dental", 42.50m, "Anna Reyes", Receipt("receipt.pdf", Pdf));
        RunningApp.OnMain(() => app.Find<CheckBox>(c => true).IsChecked = true);
        // Emptying the wallet after the page loaded makes the server refuse the upload; the items
        // stay and the page does not move.
        app.Data.Employees.Single(e => e.UserName == "anna").Employee["HsaWalletAmount"] = 0m;
        app.Tap("Submit");
        app.WaitFor(() => app.PopupMessage == "Claim upload was not successful; please try again", "the popup");
        Assert.Single(ClaimItems(app));
        Assert.Equal("//MakeAClaim", app.Location);
    }

    [Theory]
    [InlineData(true, -1, null, null, "You have not allocated your new benefits for the year.")]
    [InlineData(false, 0, 30, null, "You are not yet eligible to claim any benefits.")]
    [InlineData(false, 0, null, 30, "You are not yet eligible to claim any benefits.")]
    public void EmployeesWhoCannotClaimYetAreTold(bool dual, int setupYearFromNow, int? eligibleInDays, int? defaultEligibleInDays, string message)
    {
        using var app = OpenMakeAClaim(a =>
        {
            var employee = a.Data.Employees.Single(e => e.UserName == "anna").Employee;
            employee["HasEmployeeDualBenefits"] = dual;
            employee["EmployeeWalletSetupYear"] = DateTime.Now.Year + setupYearFromNow;
            // When eligibleInDays is null the employee date is the old fixed one, so in the third
            // case only the default date 30 days ahead is in the future.
            employee["EmployeeEligibilityDate"] = eligibleInDays == null ? new DateTime(1900, 1, 1) : DateTime.Now.AddDays(eligibleInDays.Value);
            employee["DefaultBenefitEligibilityDate"] = DateTime.Now.AddDays(defaultEligibleInDays ?? -30);
        });
        app.WaitFor(() => app.PopupMessage?.StartsWith(message) == true, message);
        Assert.Equal(0m, app.ViewModel<MakeAClaimViewModel>().ModelViewTotalAvailableAmount);
    }

    [Fact]
    public void ALargeImageIsSentAsASmallerJpegAndACancelledPickerChangesNothing()
    {
        using var app = OpenMakeAClaim();
        app.Tap("Add New Claim Item");
        var item = ClaimItems(app).Single();
        var claim = RunningApp.OnMain(() => (ClaimDetailsViewModel)item.BindingContext);
        // With ChosenFile null each source returns no file, leaving the name and image unset.
        foreach (var source in new[] { "File", "Photo", "Camera" })
        {
            DeviceUser.ChosenFile = null;
            app.Tap(app.All<Button>(item).Single(b => b.Text == source));
            Assert.Null(claim.FileName);
            Assert.Null(claim.SelectedFileImageSource);
        }

        var random = new Random(1);
        // Seeded random bytes are the same on every run and decode as no image, so the .jpg is
        // kept and sent unchanged.
        var unreadable = new byte[600_000];
        random.NextBytes(unreadable);
        FillNewestItem(app, "Dental", 10m, "Anna Reyes", Receipt("scan.jpg", unreadable));
        Assert.Equal(unreadable, RunningApp.OnMain(() => claim.ParseClaimDetailsFromViewModel().Document));

        using var bitmap = new SkiaSharp.SKBitmap(600, 600);
        for (var x = 0; x < 600; x++)
            for (var y = 0; y < 600; y++)
                bitmap.SetPixel(x, y, new SkiaSharp.SKColor((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256)));
        // Random pixels barely compress, so even the PNG is over 500 KB; the sent file must be
        // smaller and start with FF D8, the JPEG start-of-image marker.
        var png = SkiaSharp.SKImage.FromBitmap(bitmap).Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray();
        Assert.True(png.Length > 500_000);
        FillNewestItem(app, "Dental", 10m, "Anna Reyes", Receipt("photo.png", png));
        RunningApp.OnMain(() => app.Find<CheckBox>(c => true).IsChecked = true);
        app.Tap("Submit");
        app.WaitForLocation("//MakeAClaim/ClaimSubmissionSuccessPage");
        var sent = app.Data.Claims.Last().Details.Single().Content;
        Assert.True(sent.Length < png.Length);
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, sent.Take(2));
    }
}
