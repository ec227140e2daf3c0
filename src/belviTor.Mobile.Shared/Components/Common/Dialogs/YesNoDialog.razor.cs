/*
 * Shows a yes/no question and runs the callback that matches the button pressed. Three ShowDialog
 * overloads accept async or sync handlers in different combinations. Each overload wraps its
 * handlers as EventCallbacks bound to this component, stores the question and makes the dialog
 * visible. HandleYes and HandleNo await their callback when one is set and then hide the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using belviTor.Mobile.Localization.Resources;

namespace belviTor.Mobile.Shared.Components.Common.Dialogs
{
    public partial class YesNoDialog
    {
        private string question = string.Empty;
        private EventCallback OnYes;
        private EventCallback OnNo;

        [Inject]
        public required IStringLocalizer<CommonRes> LocCommon { get; set; }

        private bool isVisible = false;

        public void ShowDialog(string question, Func<Task> onYes, Func<Task> onNo)
        {
            this.question = question;
            OnYes = EventCallback.Factory.Create(this, onYes);
            OnNo = EventCallback.Factory.Create(this, onNo);
            isVisible = true;
            StateHasChanged(); // Force re-render to show the dialog
        }

        public void ShowDialog(string question, Action onYes, Action onNo)
        {
            this.question = question;
            OnYes = EventCallback.Factory.Create(this, onYes);
            OnNo = EventCallback.Factory.Create(this, onNo);
            isVisible = true;
            StateHasChanged(); // Force re-render to show the dialog
        }

        /// <summary>
        /// Covers an async yes handler paired with a sync no handler; there is no overload for a
        /// sync yes with an async no.
        /// </summary>
        public void ShowDialog(string question, Func<Task> onYes, Action onNo)
        {
            this.question = question;
            OnYes = EventCallback.Factory.Create(this, onYes);
            OnNo = EventCallback.Factory.Create(this, onNo);
            isVisible = true;
            StateHasChanged(); // Force re-render to show the dialog
        }

        private async Task HandleYes()
        {
            if (OnYes.HasDelegate)
            {
                await OnYes.InvokeAsync();
            }
            // The dialog is hidden only after the callback completes, so a handler that throws
            // leaves the dialog visible.
            isVisible = false;
        }

        private async Task HandleNo()
        {
            if (OnNo.HasDelegate)
            {
                await OnNo.InvokeAsync();
            }
            // Same ordering as HandleYes: the no callback finishes before the dialog is hidden.
            isVisible = false;
        }
    }
}
