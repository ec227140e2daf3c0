/*
 * Blazor parameters for a task list: the task sequence, display toggles that all start false, and
 * callbacks the parent supplies for group, hanger and drag actions.
 */
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Features.Common.Components.Tasks;

public partial class TasksList
{
    [Parameter]
    public IEnumerable<ProductionTaskDto>? Tasks { get; set; }

    [Parameter]
    public bool ShowStorageUnitInfo { get; set; } = false;

    [Parameter]
    public bool IsDroppableToMachine { get; set; } = false;

    [Parameter]
    public bool ShowGroupInfo { get; set; }

    [Parameter]
    public bool ShowPriority { get; set; } = false;

    /// <summary>
    /// An EventCallback makes Blazor re-render the parent after the handler runs; the
    /// Action&lt;string&gt; callbacks below do not do this.
    /// </summary>
    [Parameter]
    public EventCallback<GroupChangedEvent> OnGroupChanged { get; set; }

    /// <summary>
    /// Delivers the affected task and a quantity as a named tuple.
    /// </summary>
    [Parameter]
    public EventCallback<(ProductionTaskDto task, int quantity)> OnHangerMoved { get; set; }

    [Parameter]
    public bool ShowStatus { get; set; } = false;

    [Parameter]
    public bool ShowWorkers { get; set; } = false;

    [Parameter]
    public bool ShowInTrustInPanel { get; set; } = false;

    /// <summary>
    /// Each hanger callback receives a single string and may be null, so it must be checked before
    /// it is invoked.
    /// </summary>
    [Parameter]
    public Action<string>? MarkFaultyHangerCallback { get; set; }

    [Parameter]
    public Action<string>? CloseFaultyHangerCallback { get; set; }

    [Parameter]
    public Action<string>? RepeatHangingCallback { get; set; }

    [Parameter]
    public Action<string>? CloseHangingCallback { get; set; }

    [Parameter]
    public Action<string>? FinishHangerCallback { get; set; }

    [Parameter]
    public Action<string>? AddToHangerCallback { get; set; }

    [Parameter]
    public EventCallback<ProductionTaskDto> OnDragEnd { get; set; }

}
