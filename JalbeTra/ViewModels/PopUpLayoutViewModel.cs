/*
 * Declares an empty view model with no state or behavior.
 */
namespace JalbeTra.ViewModels
{
    class PopUpLayoutViewModel
    {
        public PopUpLayoutViewModel() 
        {
            
        }
    }
}
