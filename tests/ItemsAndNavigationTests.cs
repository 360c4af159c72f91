/*
 * Covers the item pages, reachable without signing in, and the NavigationService, which moves the
 * Shell by view-model type. Items are checked through the IDataStore<Item> from DependencyService
 * on the main thread; navigation is checked through Shell locations and the size of the navigation
 * stack.
 */
using System.Linq;
using JalbeTra.Bootstrap;
using JalbeTra.Contracts.General;
using JalbeTra.Services.General;
using JalbeTra.ViewModels;
using Xamarin.Forms;
using Xunit;

public class ItemsTests
{
    [Fact]
    public void ANewItemIsSavedOnlyWithTextAndDescriptionAndItsDetailShowsIt()
    {
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        RunningApp.OnMain(() => Shell.Current.GoToAsync("NewItemPage"));
        app.WaitForLocation("//LoginPage/NewItemPage");
        var save = app.Find<Button>(b => b.Text == "Save");
        // The predicate matches every Entry, so it fills the page's single Entry, the item text;
        // Save stays disabled until the Editor's description has text too.
        app.Type(e => true, "Glasses");
        Assert.False(save.IsEnabled);
        RunningApp.OnMain(() => app.All<Editor>().Single().Text = "Prescription lenses");
        Assert.True(save.IsEnabled);
        app.Tap(save);
        app.WaitForLocation("//LoginPage");

        // The new item is the last the store returns; its Id opens its detail page below.
        var saved = RunningApp.OnMain(() => DependencyService.Get<JalbeTra.Services.IDataStore<JalbeTra.Models.Item>>().GetItemsAsync().Result.Last());
        Assert.Equal(("Glasses", "Prescription lenses"), (saved.Text, saved.Description));
        RunningApp.OnMain(() => Shell.Current.GoToAsync($"ItemDetailPage?ItemId={saved.Id}"));
        app.WaitFor(() => app.All<Label>().Any(l => l.Text == "Prescription lenses") && app.All<Label>().Any(l => l.Text == "Glasses"), "the item");

        RunningApp.OnMain(() => Shell.Current.GoToAsync("//LoginPage/NewItemPage"));
        app.WaitForLocation("//LoginPage/NewItemPage");
        app.Type(e => true, "Not saved");
        app.Tap("Cancel");
        app.WaitForLocation("//LoginPage");
        // Cancel leaves without storing what was typed.
        Assert.DoesNotContain(RunningApp.OnMain(() => DependencyService.Get<JalbeTra.Services.IDataStore<JalbeTra.Models.Item>>().GetItemsAsync().Result), i => i.Text == "Not saved");
    }
}

public class NavigationServiceTests
{
    [Fact]
    public void TheNavigationServiceNavigatesTheShellByViewModel()
    {
        using var app = new RunningApp().Launch();
        app.SignIn();
        app.WaitForLocation("//Welcome");
        // Built on the main thread with the container's IAppUserService.
        var navigation = RunningApp.OnMain(() => new NavigationService(AppContainer.Resolve<IAppUserService>()));

        // The query sets the view model's ClaimQueueId, and the page is pushed over the current
        // root, //Welcome.
        RunningApp.OnMain(() => navigation.NavigateToAsync<ClaimDocumentsViewModel>("ClaimQueueId=3"));
        app.WaitForLocation("//Welcome/ClaimDocumentsPage");
        Assert.Equal(3, app.ViewModel<ClaimDocumentsViewModel>().ClaimQueueId);
        RunningApp.OnMain(() => navigation.NavigateBackAsync());
        app.WaitForLocation("//Welcome");

        RunningApp.OnMain(() => navigation.NavigateToAsync(typeof(NewItemViewModel)));
        RunningApp.OnMain(() => navigation.NavigateToAsync(typeof(ItemDetailViewModel), "ItemId=1"));
        RunningApp.OnMain(() => navigation.NavigateToAsync<ClaimDocumentsViewModel>());
        // The three pushes stack in call order, as the nested route shows.
        app.WaitForLocation("//Welcome/NewItemPage/ItemDetailPage/ClaimDocumentsPage");
        RunningApp.OnMain(() => navigation.RemoveLastFromBackStackAsync());
        // The stack held four entries, the root and three pages; removing the page under the top
        // leaves 3, and clearing the back stack keeps only the root entry and the top page, 2.
        app.WaitFor(() => Shell.Current.Navigation.NavigationStack.Count == 3, "the page under the top to go");
        RunningApp.OnMain(() => navigation.ClearBackStack());
        app.WaitFor(() => Shell.Current.Navigation.NavigationStack.Count == 2, "the back stack to clear");
        RunningApp.OnMain(() => navigation.PopToRootAsync());
        app.WaitForLocation("//Welcome");

        RunningApp.OnMain(() => Shell.Current.GoToAsync("//AboutPage"));
        app.WaitForLocation("//AboutPage");
        // For a signed-in user, InitializeAsync lands on //Welcome even from //AboutPage.
        RunningApp.OnMain(() => navigation.InitializeAsync());
        app.WaitForLocation("//Welcome");
    }
}
