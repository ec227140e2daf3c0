/*
 * Modal that lets the user pick one extra task type from a list and hands the chosen object to a
 * callback. ShowDialog stores the title, the options and the callback, preselects the first option
 * and shows the dialog. The select element binds only the option's id into selectedOptionId. On
 * confirm, that id is looked up in the options again, and the match goes to the callback before
 * the dialog hides and resets. Cancel hides the dialog without calling back.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Shared.Components.Common.Dialogs;

public class LookupInputDialog : ComponentBase
{
    [Inject]
    public required IStringLocalizer<CommonRes> LocCommon { get; set; }

    #region Parameters
    private bool isVisible;
    private string title = string.Empty;
    /// <summary>
    /// Holds the chosen id, not the object. Null stands for the "--" placeholder or for an empty
    /// option list.
    /// </summary>
    private int? selectedOptionId;
    private IEnumerable<ExtraTaskTypeDto>? options;
    private EventCallback<ExtraTaskTypeDto> OnSubmit;
    #endregion

    #region Render Method

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!isVisible)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dialog-overlay");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "dialog");

        // Dialog header
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "dialog-header");
        builder.OpenElement(6, "h3");
        builder.AddContent(7, title);
        builder.CloseElement();
        builder.CloseElement();

        // Dialog body
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "dialog-body");
        builder.OpenElement(10, "label");
        builder.AddAttribute(11, "for", "lookup-select");
        builder.AddContent(12, LocCommon[CommonRes.ExtraTask].Value);
        builder.CloseElement();
        builder.OpenElement(13, "select");
        builder.AddAttribute(14, "id", "lookup-select");
        builder.AddAttribute(15, "class", "form-control");
        // Uses the nullable int binder, so choosing the placeholder, whose value is empty, sets
        // the field back to null.
        builder.AddAttribute(16, "value", BindConverter.FormatValue(selectedOptionId));
        builder.AddAttribute(17, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => selectedOptionId = value, selectedOptionId));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(18, "option");
        builder.AddAttribute(19, "value");
        builder.AddContent(20, "--");
        builder.CloseElement();
        if (options != null)
        {
            // Each option reuses sequence numbers 21 to 23 inside the loop. Since no keys are set,
            // rows are matched by position between renders.
            foreach (var option in options)
            {
                builder.OpenElement(21, "option");
                builder.AddAttribute(22, "value", option.Id);
                builder.AddContent(23, option.Description);
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();

        // Dialog footer
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "dialog-footer");
        builder.OpenElement(26, "button");
        builder.AddAttribute(27, "class", "btn btn-secondary");
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
        builder.AddContent(29, LocCommon[CommonRes.Label_Cancel].Value);
        builder.CloseElement();
        builder.OpenElement(30, "button");
        builder.AddAttribute(31, "class", "btn btn-primary");
        builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
        builder.AddContent(33, LocCommon[CommonRes.Confirm].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement(); // dialog end
        builder.CloseElement(); // dialog-overlay end
    }

    #endregion

    public void Dispose()
    {
        isVisible = false;
        selectedOptionId = null;
        options = null;
    }

    public void ShowDialog(string title, IEnumerable<ExtraTaskTypeDto> optionsList, EventCallback<ExtraTaskTypeDto> onSubmit)
    {
        this.title = title;
        options = optionsList;
        OnSubmit = onSubmit;
        // Preselects the first option, so confirm works immediately. With a null or empty list
        // this yields null, and confirm then does nothing until the dialog is cancelled.
        selectedOptionId = options?.FirstOrDefault()?.Id;
        isVisible = true;
        StateHasChanged();
    }

    public void ShowDialog(string title, IEnumerable<ExtraTaskTypeDto> optionsList, Action<ExtraTaskTypeDto> onSubmit)
        => ShowDialog(title, optionsList, EventCallback.Factory.Create(this, onSubmit));

    private async Task HandleSubmit()
    {
        // Confirm with no selection returns silently and leaves the dialog open; no message is
        // shown.
        if (selectedOptionId == null)
        {
            return;
        }

        // The select only yields an id, so the object is found again here. If two options share an
        // id, the first one wins. An id that is not in the list leaves the dialog open.
        var selected = options?.FirstOrDefault(x => x.Id == selectedOptionId.Value);
        if (selected == null)
        {
            return;
        }

        if (OnSubmit.HasDelegate)
        {
            // The callback is awaited before the dialog hides, so it runs while the dialog is
            // still showing.
            await OnSubmit.InvokeAsync(selected);
        }

        // Clears the selection and the option list. The title and the callback remain until the
        // next ShowDialog replaces them.
        Dispose();
        StateHasChanged();
    }

    private void HandleCancel()
    {
        // Cancel never invokes the callback; the caller receives nothing.
        Dispose();
        StateHasChanged();
    }
}
