/*
 * Loader that a caller shows and hides through ShowLoader and HideLoader, which set the loading
 * flag and rerender at once.
 */
namespace belviTor.Mobile.Shared.Components.Common.Loaders
{
    public partial class MainLoader
    {
        private bool _isLoading { get; set; }

        public void HideLoader()
        {
            _isLoading = false;
            StateHasChanged();
        }

        public void ShowLoader()
        {
            _isLoading = true;
            StateHasChanged();
        }
    }
}
