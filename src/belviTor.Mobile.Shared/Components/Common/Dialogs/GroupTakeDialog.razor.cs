/*
 * Renders a modal, built directly into the render tree, that lets the user take either a whole
 * task group or a chosen number of its tasks. A caller opens it with ShowDialog and a callback, or
 * with ShowDialogAsync, which returns a task instead. Both paths reset the form and make the
 * dialog visible. Confirm validates the quantity, passes a GroupTakeResult to the callback and to
 * the pending task if there is one, then hides the dialog. Cancel completes the pending task with
 * null. The form fields are private state shared by the render method and the click handlers.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Globalization;

namespace belviTor.Mobile.Shared.Components.Common.Dialogs;

public class GroupTakeDialog : ComponentBase
{
    #region parameter

    [Inject]
    public required IStringLocalizer<CommonRes> LocCommon { get; set; }

    [Inject]
    public required IStringLocalizer<ProductionTaskRes> ProdTaskLoc { get; set; }

    #endregion

    #region local

    private bool isVisible;
    private bool showValidationError;
    /// <summary>
    /// Starts true and is set back to true on every open, so the quantity field always begins
    /// hidden and disabled.
    /// </summary>
    private bool takeWholeGroup = true;
    private int quantity = 1;
    private GroupTasksDto _groupTask;
    private EventCallback<GroupTakeResult> OnSubmit;
    /// <summary>
    /// Only ShowDialogAsync creates this. Submit and cancel complete it but never clear it, so they
    /// use TrySetResult, which does nothing when the task has already finished.
    /// </summary>
    private TaskCompletionSource<GroupTakeResult> _tcs;
    #endregion

    #region Render Method

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While hidden the whole overlay is left out of the DOM, so each open rebuilds the
        // checkbox and the quantity input from the current field values.
        if (!isVisible)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dialog-overlay");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "dialog");

        // Group header
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "groupHeader");
        builder.AddContent(6, _groupTask?.GroupIdentifier);
        builder.CloseElement();

        // Dialog header
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "dialog-header");
        builder.OpenElement(9, "span");
        builder.AddAttribute(10, "class", "stat-usertasks");
        builder.AddContent(11, string.Format(ProdTaskLoc[ProductionTaskRes.Label_UsersTasks].Value, _groupTask?.CurrentTasksCount));
        builder.CloseElement();
        builder.OpenElement(12, "span");
        builder.AddAttribute(13, "class", "stat-totaltasks");
        builder.AddContent(14, string.Format(ProdTaskLoc[ProductionTaskRes.Label_TotalTasks].Value, _groupTask?.TotalTasksCount));
        builder.CloseElement();
        builder.OpenElement(15, "span");
        builder.AddAttribute(16, "class", "stat-completedtasks");
        builder.AddContent(17, string.Format(ProdTaskLoc[ProductionTaskRes.Label_CompletedTasks].Value, _groupTask?.CompletedTasksCount));
        builder.CloseElement();
        builder.CloseElement();

        // Dialog body
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "dialog-body");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "form-group-label");
        builder.OpenElement(22, "label");
        // The checkbox sits inside the label, so clicking the text also toggles it. Its binder
        // writes takeWholeGroup, and the re-render after the change event switches the quantity
        // block between hidden and shown.
        builder.OpenElement(23, "input");
        builder.AddAttribute(24, "type", "checkbox");
        builder.AddAttribute(25, "checked", BindConverter.FormatValue(takeWholeGroup));
        builder.AddAttribute(26, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => takeWholeGroup = value, takeWholeGroup));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddContent(27, LocCommon[CommonRes.Label_TakeWholegroup].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(28, "div");
        // The quantity block stays in the tree in both states. Choosing the whole group only swaps
        // its CSS class, and the disabled attribute below is rendered only when the value is true.
        builder.AddAttribute(29, "class", takeWholeGroup ? "form-group-hidden" : "form-group");
        builder.OpenElement(30, "label");
        builder.AddContent(31, LocCommon[CommonRes.Quantity].Value);
        builder.CloseElement();
        builder.OpenElement(32, "input");
        builder.AddAttribute(33, "type", "number");
        builder.AddAttribute(34, "class", "form-control");
        builder.AddAttribute(35, "min", "1");
        builder.AddAttribute(36, "step", "1");
        // The browser-side upper bound is the user's current task count; for example, with 4
        // current tasks the input offers 1 to 4. HandleSubmit checks the same range again on the
        // server side of the component.
        builder.AddAttribute(37, "max", _groupTask?.CurrentTasksCount);
        builder.AddAttribute(38, "disabled", takeWholeGroup);
        builder.AddAttribute(39, "value", BindConverter.FormatValue(quantity, CultureInfo.InvariantCulture));
        // The value is parsed with the invariant culture so that it matches the invariant
        // formatting of the value attribute above.
        builder.AddAttribute(40, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => quantity = value, quantity, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        // Appears only after a rejected confirm. The next confirm clears it before validating
        // again, and every open also clears it.
        if (showValidationError)
        {
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "text-danger");
            builder.AddContent(43, LocCommon[CommonRes.Msg_QuantityIsRequired].Value);
            builder.CloseElement();
        }

        builder.CloseElement();

        // Dialog footer
        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "dialog-footer");
        builder.OpenElement(46, "button");
        builder.AddAttribute(47, "class", "btn btn-secondary");
        builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCancel));
        builder.AddContent(49, LocCommon[CommonRes.Label_Cancel].Value);
        builder.CloseElement();
        builder.OpenElement(50, "button");
        builder.AddAttribute(51, "class", "btn btn-primary");
        builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
        builder.AddContent(53, LocCommon[CommonRes.Confirm].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement(); // dialog end
        builder.CloseElement(); // dialog-overlay end
    }

    #endregion

    public void Dispose()
    {
        isVisible = false;
        takeWholeGroup = true;
        quantity = 1;
    }

    public void ShowDialog(EventCallback<GroupTakeResult> onSubmit, GroupTasksDto groupTask)
    {
        _groupTask = groupTask;
        OnSubmit = onSubmit;
        isVisible = true;
        showValidationError = false;
        takeWholeGroup = true;
        quantity = 1;
        StateHasChanged();
    }

    /// <summary>
    /// Wraps the plain action in an EventCallback with this dialog as its receiver, so after the
    /// action runs, Blazor re-renders this dialog rather than the caller's component.
    /// </summary>
    public void ShowDialog(Action<GroupTakeResult> onSubmit, GroupTasksDto groupTask) => ShowDialog(EventCallback.Factory.Create(this, onSubmit), groupTask);

    public Task<GroupTakeResult?> ShowDialogAsync(GroupTasksDto groupTask)
    {
        _tcs = new TaskCompletionSource<GroupTakeResult?>();

        _groupTask = groupTask;
        // Clears any callback left over from an earlier ShowDialog call, so on this path only the
        // returned task reports the result.
        OnSubmit = default;
        isVisible = true;
        showValidationError = false;
        takeWholeGroup = true;
        quantity = 1;
        StateHasChanged();

        return _tcs.Task;
    }

    private async Task HandleSubmit()
    {
        // clear before validation
        showValidationError = false;

        // The range is checked only when a partial take is chosen. For example, with
        // CurrentTasksCount 3, a quantity of 0 or 4 shows the error and keeps the dialog open,
        // while 1 to 3 passes.
        if (!takeWholeGroup && (quantity <= 0 || quantity > _groupTask.CurrentTasksCount))
        {
            showValidationError = true;
            StateHasChanged();
            return;
        }

        // When the whole group is taken, Quantity holds whatever was last entered without any
        // check; it is 1 if the field was never changed.
        var result = new GroupTakeResult(takeWholeGroup, quantity);
        if (OnSubmit.HasDelegate)
        {
            // The callback is awaited while the dialog is still visible, and it finishes before
            // the pending task completes and before the dialog hides.
            await OnSubmit.InvokeAsync(result);
        }

        _tcs?.TrySetResult(result);

        // Hides the dialog and resets the checkbox and quantity. The group and the callback stay
        // stored until the next open replaces them.
        Dispose();
        StateHasChanged();
    }

    private void HandleCancel()
    {
        // Cancelling reports null through the task only; the submit callback is not invoked.
        _tcs?.TrySetResult(null);
        Dispose();
        StateHasChanged();
    }

    public record GroupTakeResult(bool TakeWholeGroup, int Quantity);
}
