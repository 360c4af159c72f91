/*
 * Maps navigation by view model onto Xamarin.Forms Shell: view model type names become route
 * names, and back-stack operations act on the Shell's Navigation stack. The shell is captured once
 * at construction, so the service must be created after Shell.Current is set, and it keeps using
 * that shell afterwards. InitializeAsync reads IAppUserService, so the stored token must be
 * restored before it runs for a remembered user to skip the login page.
 */
using JalbeTra.Contracts.General;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalbeTra.Services.General
{
    public partial class NavigationService : INavigationService
    {
        private IAppUserService appUserService;
        private  Shell CurrentShell;
        public NavigationService(IAppUserService appUserService)
        {
            this.appUserService = appUserService;
            CurrentShell = Shell.Current;
        }

        /// <summary>
        /// Absolute "//" routes replace the whole navigation stack, so the chosen page starts with
        /// nothing beneath it.
        /// </summary>
        public Task InitializeAsync() => CurrentShell.GoToAsync(appUserService.IsAuthenticated ? "//Welcome" : "//LoginPage");

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModels.BaseViewModel => NavigateToAsync(typeof(TViewModel), null);

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModels.BaseViewModel => NavigateToAsync(typeof(TViewModel), parameter);

        public Task NavigateToAsync(Type viewModelType) => NavigateToAsync(viewModelType, null);

        /// <summary>
        /// A view model's route is its page's name; the parameter is that route's query string,
        /// e.g. ClaimDocumentsViewModel with "ClaimQueueId=5" opens ClaimDocumentsPage?ClaimQueueId=5.
        /// </summary>
        public Task NavigateToAsync(Type viewModelType, object parameter)
        {
            // Replace changes every occurrence of "ViewModel" in the name, and the parameter is
            // inserted through its ToString, so callers pass preformatted key=value text.
            var route = viewModelType.Name.Replace("ViewModel", "Page");
            return CurrentShell.GoToAsync(parameter == null ? route : $"{route}?{parameter}");
        }

        /// <summary>
        /// Pops only the top page of the current Shell section's stack.
        /// </summary>
        public Task NavigateBackAsync() => CurrentShell.Navigation.PopAsync();

        public Task PopToRootAsync() => CurrentShell.Navigation.PopToRootAsync();

        /// <summary>
        /// Removes the page just below the top only when that page is not the root entry, e.g.
        /// [root, A, B] becomes [root, B], while [root, A] is left unchanged.
        /// </summary>
        public Task RemoveLastFromBackStackAsync()
        {
            var stack = CurrentShell.Navigation.NavigationStack;
            if (stack.Count > 2)
                CurrentShell.Navigation.RemovePage(stack[stack.Count - 2]);
            return Task.CompletedTask;
        }

        public Task ClearBackStack()
        {
            // Example: [root, A, B, C] removes B, then A, leaving [root, C]; going from high to
            // low indices keeps the lower ones pointing at the same pages if the list shrinks as
            // pages are removed.
            var stack = CurrentShell.Navigation.NavigationStack;
            // The stack's first entry is the section's root content; the top page stays.
            for (int i = stack.Count - 2; i >= 1; i--)
                CurrentShell.Navigation.RemovePage(stack[i]);
            return Task.CompletedTask;
        }
    }
}
