/*
 * Shows a text input dialog whose value comes either from typing or from a scan. ShowDialog
 * subscribes this dialog to DWScanner under its own name and mutes every other subscriber, so
 * scans reach only this dialog. A scan fills the input and submits at once. HandleSubmit hands the
 * text to the caller's callback, then Dispose unsubscribes, unmutes all subscribers and resets the
 * state before the dialog hides.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;

namespace belviTor.Mobile.Shared.Components.Common.Dialogs
{
    public partial class TextInputDialog
    {
        private string title = string.Empty;
        private string inputText = string.Empty;
        private EventCallback<string> OnSubmit;

        [Inject]
        public required IStringLocalizer<CommonRes> LocCommon { get; set; }

        [Inject]
        public required IDWScanner DWScanner { get; set; }

        private bool isVisible = false;

        /// <summary>
        /// Releases the subscription and the mute taken in ShowDialog; if it is skipped, other
        /// subscribers stay muted.
        /// </summary>
        public void Dispose()
        {
            isVisible = false;
            inputText = string.Empty;
            DWScanner.Unsubscribe(nameof(TextInputDialog));
            DWScanner.UnmuteAll();
        }

        public void ShowDialog(string title, EventCallback<string> onSubmit)
        {
            DWScanner.Subscribe(nameof(TextInputDialog), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));
            DWScanner.MuteAllExcept(nameof(TextInputDialog));
            this.title = title;
            OnSubmit = onSubmit;
            isVisible = true;
            StateHasChanged(); // Force re-render to show the dialog
        }

        public void ShowDialog(string title, Action<string> onSubmit)
        {
            DWScanner.Subscribe(nameof(TextInputDialog), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));
            DWScanner.MuteAllExcept(nameof(TextInputDialog));
            this.title = title;
            // Wrapping the Action with this as receiver turns it into the same EventCallback form
            // the other overload receives.
            OnSubmit = EventCallback.Factory.Create<string>(this, onSubmit);
            isVisible = true;
            StateHasChanged(); // Force re-render to show the dialog
        }

        private async Task HandleSubmit()
        {
            if (OnSubmit.HasDelegate)
            {
                await OnSubmit.InvokeAsync(inputText);
            }
            // Runs whether or not a callback was set, so the scanner is released on every submit.
            Dispose();
            StateHasChanged(); // Force re-render to hide the dialog
        }

        private async void OnZebraScan(ScannerObject scannerObject)
        {
            // Replaces anything typed so far with the scanned data before submitting.
            inputText = scannerObject.Data;
            await HandleSubmit();
        }
    }
}
