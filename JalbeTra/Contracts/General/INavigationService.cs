/*
 * Declares navigation by view model: targets are named by BaseViewModel types, optionally with a
 * parameter, plus back navigation and back-stack trimming; InitializeAsync chooses the first
 * screen.
 */
using JalbeTra.ViewModels;
using System;
using System.Threading.Tasks;

namespace JalbeTra.Contracts.General
{
    public interface INavigationService
    {
        Task InitializeAsync();
        Task NavigateToAsync<TViewModel>() where TViewModel : BaseViewModel;
        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : BaseViewModel;
        Task NavigateToAsync(Type viewModelType);
        Task ClearBackStack();
        Task NavigateToAsync(Type viewModelType, object parameter);
        Task NavigateBackAsync();
        Task RemoveLastFromBackStackAsync();
        Task PopToRootAsync();
    }
}
