/*
 * Tests the claim history list and the claim-documents page: the default list, filtering by
 * status, plan and year, opening a claim's documents, showing an image in a popup, refreshing, and
 * the offline, PDF and missing-file messages. Lists are read from the CollectionView's ItemsSource
 * on the main thread and compared only once IsBusy is false, so a half-finished load cannot match.
 * The list from RunningApp.ChangeThreads is required to be non-empty and all true after each set
 * of reloads.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using JalbeTra.Contracts.Enums;
using JalbeTra.Models;
using JalbeTra.ViewModels;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

public class HistoryTests
{
    static RunningApp OpenHistory() => new RunningApp().Launch().SignInAndGoTo("//InvoicedClaims");

    /// <summary>
    /// Pairs each listed claim's ExpenseType with its Amount; Amount.Value throws if a listed
    /// amount is null.
    /// </summary>
    static (string, decimal)[] Listed(RunningApp app) => RunningApp.OnMain(() =>
        app.All<CollectionView>().Single().ItemsSource.Cast<ClaimDetails>().Select(c => (c.ExpenseType, c.Amount.Value)).ToArray());

    /// <summary>
    /// SequenceEqual makes order count, and with no claims given it waits for an empty list; the
    /// joined claims name what was awaited.
    /// </summary>
    static void WaitForList(RunningApp app, params (string, decimal)[] claims) =>
        app.WaitFor(() => !app.ViewModel<InvoicedClaimsViewModel>().IsBusy && Listed(app).SequenceEqual(claims), string.Join(", ", claims));

    /// <summary>On a phone set to British English, which writes 31 December as 31/12.</summary>
    [Fact]
    public void HistoryListsThisYearsCompletedClaimsAndATapOpensTheirDocuments()
    {
        // Sets the default culture for threads that have not set their own; the finally block
        // resets it so later tests run unchanged.
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
        try
        {
            using var app = OpenHistory();
            // The default filter lists this year's completed claims: dental 120 and vision 30.
            WaitForList(app, ("dental", 120m), ("vision", 30m));
            // Selecting a claim is how the page opens its documents; the first claim's
            // ClaimQueueId is 1.
            RunningApp.OnMain(() => app.All<CollectionView>().Single().SelectedItem = app.ViewModel<InvoicedClaimsViewModel>().Items.First());
            app.WaitForLocation("//InvoicedClaims/ClaimDocumentsPage");
            Assert.Equal(1, app.ViewModel<ClaimDocumentsViewModel>().ClaimQueueId);
        }
        finally
        {
            CultureInfo.DefaultThreadCurrentCulture = null;
        }
    }

    [Fact]
    public void ChangingYearPlanOrStatusReloadsWithThatFilter()
    {
        using var app = OpenHistory();
        WaitForList(app, ("dental", 120m), ("vision", 30m));
        var changes = RunningApp.ChangeThreads(app.ViewModel<InvoicedClaimsViewModel>().Items);
        // Issued claims are the pending ones: the single vision claim of 80 matches the pending
        // HSA amount of 80 on the summary.
        RunningApp.OnMain(() => app.Find<RadioButton>(r => r.Value.Equals(Status.ISS)).IsChecked = true);
        WaitForList(app, ("vision", 80m));
        // Filters combine: with status still ISS, the wellness plan has nothing; completed
        // wellness claims are the fitness claim of 50, matching the wellness claims amount on the
        // summary.
        RunningApp.OnMain(() => app.Find<RadioButton>(r => r.Value.Equals(CalriRenPlanComponent.CCW)).IsChecked = true);
        WaitForList(app);
        RunningApp.OnMain(() => app.Find<RadioButton>(r => r.Value.Equals(Status.CMP)).IsChecked = true);
        WaitForList(app, ("fitness", 50m));
        // The picker holds years as int, so last year is the number itself; the test data has no
        // claims then.
        RunningApp.OnMain(() => app.All<Picker>().Single().SelectedItem = DateTime.Now.Year - 1);
        WaitForList(app);
        Assert.NotEmpty(changes);
        Assert.All(changes, Assert.True);

        DeviceUser.Online = false;
        RunningApp.OnMain(() => app.Find<RadioButton>(r => r.Value.Equals(Status.ISS)).IsChecked = true);
        // Offline, a filter change shows the popup and still ends with IsBusy false.
        app.WaitFor(() => app.PopupMessage == "No internet connection!" && !app.ViewModel<InvoicedClaimsViewModel>().IsBusy, "the message and the refresh to stop");
    }
}

public class ClaimDocumentsTests
{
    /// <summary>
    /// change edits app.Data before Launch, so the app sees the edited data; the route carries
    /// ClaimQueueId as a query, while the location awaited omits it.
    /// </summary>
    static RunningApp OpenDocuments(int claimQueueId, Action<ClaimsData> change = null)
    {
        var app = new RunningApp();
        change?.Invoke(app.Data);
        app.Launch().SignInAndGoTo($"//InvoicedClaims/ClaimDocumentsPage?ClaimQueueId={claimQueueId}", "//InvoicedClaims/ClaimDocumentsPage");
        app.WaitFor(() => app.ViewModel<ClaimDocumentsViewModel>().Items.Count > 0, "the documents");
        return app;
    }

    /// <summary>
    /// Selecting a document by Id is what a tap does.
    /// </summary>
    static void Tap(RunningApp app, int documentId) => RunningApp.OnMain(() =>
        app.All<CollectionView>().Single().SelectedItem = app.ViewModel<ClaimDocumentsViewModel>().Items.Single(d => d.Id == documentId));

    [Fact]
    public void TappingAnImageShowsItInTheDocumentPopup()
    {
        using var app = OpenDocuments(1);
        // Claim 1 has an image (document 1) and a PDF (document 2).
        Assert.Equal(new[] { (1, ".jpg"), (2, ".pdf") }, app.ViewModel<ClaimDocumentsViewModel>().Items.Select(d => (d.Id, d.FileType)));
        Tap(app, 1);
        var popup = app.Page.FindByName<SfPopupLayout>("docImagePopUp");
        app.WaitFor(() => popup.IsOpen, "the document popup");
        // The header and content templates are instantiated on the main thread to read what the
        // popup shows.
        var (header, image) = RunningApp.OnMain(() => ((Label)popup.PopupView.HeaderTemplate.CreateContent(), (Image)popup.PopupView.ContentTemplate.CreateContent()));
        Assert.Equal("1", header.Text);
        var content = new MemoryStream();
        ((StreamImageSource)image.Source).Stream(CancellationToken.None).Result.CopyTo(content);
        // The shown image has exactly the bytes stored for the claim's first detail.
        Assert.Equal(app.Data.Claims[0].Details[0].Content, content.ToArray());

        var viewModel = app.ViewModel<ClaimDocumentsViewModel>();
        var changes = RunningApp.ChangeThreads(viewModel.Items);
        // Setting IsRefreshing starts a reload, which must bring back the same two documents.
        RunningApp.OnMain(() => app.All<RefreshView>().Single().IsRefreshing = true);
        app.WaitFor(() => !viewModel.IsBusy && viewModel.Items.Count == 2, "the documents again");
        Assert.NotEmpty(changes);
        Assert.All(changes, Assert.True);

        DeviceUser.Online = false;
        RunningApp.OnMain(() => app.All<RefreshView>().Single().IsRefreshing = true);
        app.WaitFor(() => app.PopupMessage == "No internet connection!" && !viewModel.IsBusy, "the message and the refresh to stop");
    }

    [Fact]
    public void APdfIsNotShownAndAMissingDocumentIsReported()
    {
        // Document ids on this page come from each detail's ClaimId, so the added detail, which
        // has only a name, lists as document 9.
        using var app = OpenDocuments(1, data => data.Claims[0].Details.Add(new ClaimDetail { ClaimId = 9, FileName = "receipt9.pdf" }));
        // Documents 2 and 9 are both PDFs: each tap, including a repeat, gives the same message,
        // and the image popup never opens, even for 9, which has no content.
        foreach (var documentId in new[] { 2, 9, 2 })
        {
            app.ClosePopup();
            Tap(app, documentId);
            app.WaitFor(() => app.PopupMessage?.StartsWith("Showing a PDF type using a modal is not currently supported") == true, "the PDF message");
        }
        Assert.False(app.Page.FindByName<SfPopupLayout>("docImagePopUp").IsOpen);

        app.ClosePopup();
        // Renumbering the first detail after the list loaded leaves document 1 with nothing to
        // download.
        app.Data.Claims[0].Details[0].ClaimId = 99;
        Tap(app, 1);
        app.WaitFor(() => app.PopupMessage == "App was not able to download the image. File was not found!", "the not-found message");
    }
}
