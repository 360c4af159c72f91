/*
 * Gives the claim submission confirmation screen one command, which sends Shell to the absolute
 * BenefitsSummary route; the leading // replaces the navigation stack.
 */
using System;
using Xamarin.Forms;

namespace JalbeTra.ViewModels
{
    public class ClaimSubmissionSuccessViewModel : BaseViewModel
    {
        public Command NavigateToBenefitsPage { get; }
        public ClaimSubmissionSuccessViewModel()
        {
            NavigateToBenefitsPage = new Command(() => ExecuteNavigateToBenefitsPage());
        }

        private async void ExecuteNavigateToBenefitsPage()
        {
            await Shell.Current.GoToAsync($"//BenefitsSummary");
        }
    }
}
