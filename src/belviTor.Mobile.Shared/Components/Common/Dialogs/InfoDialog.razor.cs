/*
 * Shows a modal message with a single OK button and runs a caller-supplied action when the user
 * dismisses it. ShowDialog stores the message and the action, makes the dialog visible and
 * re-renders; HandleClose runs the action first and then hides the dialog.
 */
using belviTor.Mobile.Localization.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace belviTor.Mobile.Shared.Components.Common.Dialogs;

public class InfoDialog : ComponentBase
{
    #region Injects

    [Inject] private IStringLocalizer<CommonRes> LocCommon { get; set; }

    #endregion

    #region Parameters

    private bool _isVisible;
    private string _message = string.Empty;
    private EventCallback _onClose = default;

    #endregion

    #region Render Method

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!_isVisible)
            return;

        // Sequence numbers may skip values. They only need to stay constant for each call site so
        // that diffing can match elements between renders.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dialog-overlay");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "dialog");

        // Dialog body
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "dialog-body");
        builder.AddContent(42, _message);
        builder.CloseElement();

        // Dialog footer
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "dialog-footer");
        builder.OpenElement(82, "button");
        builder.AddAttribute(83, "class", "btn btn-primary");
        builder.AddAttribute(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClose));
        builder.AddContent(85, "OK");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement(); // dialog end
        builder.CloseElement(); // dialog-overlay end
    }
    #endregion


    #region Methods

    /// <summary>
    /// Re-renders through InvokeAsync, so the dialog can be opened from code that is not running on
    /// the renderer's dispatcher.
    /// </summary>
    public async Task ShowDialog(string message, Action onClose)
    {
        _message = message;
        // The action is bound with this dialog as its receiver, so finishing it re-renders this
        // dialog, not the component that supplied the action.
        _onClose = EventCallback.Factory.Create(this, onClose);
        _isVisible = true;
        await InvokeAsync(StateHasChanged);
    }

    private async Task HandleClose()
    {
        if(_onClose.HasDelegate)
        {
            await _onClose.InvokeAsync();
        }
        // No StateHasChanged call is needed here. The OK button's EventCallback targets this
        // component, so once this handler completes, Blazor re-renders the dialog and it
        // disappears.
        _isVisible = false;
    }

    #endregion
}
