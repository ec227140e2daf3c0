/*
 * Shows every field of one production task and, on request, the machines it was assigned to.
 * Unless ReadOnly, the task's row comes first, with the same work and status buttons as the list.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Shared.Components.Tasks;

public partial class ProductionTaskDetails : ComponentBase
{
    [Inject]
    public required IStringLocalizer<ProductionTaskRes> ProdTaskLoc { get; set; }
    [Inject]
    public required IStringLocalizer<CommonRes> CommonResLoc { get; set; }
    [Inject]
    public required ITaskHttpService TaskHttpService { get; set; }
    [Inject]
    public required IToastService ToastService { get; set; }
    [Inject]
    public required AuthenticationStateProvider AuthStateProvider { get; set; }

    [Parameter]
    public required ProductionTaskDto ProdTask { get; set; }
    [Parameter]
    public bool ReadOnly { get; set; }

    /// <summary>
    /// Null until the first successful load; a failed load keeps whatever was there before.
    /// </summary>
    private List<TaskMachineAssignmentHistoryDto>? _history;
    /// <summary>
    /// Stays 0 when the user has no WorkerId claim or its value is not an integer.
    /// </summary>
    private int _workerId;

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthStateProvider.GetAuthenticationStateAsync();
        // Reads the worker id from the signed-in user's claims, so the task row can tell whether
        // this worker is working on the task.
        if (int.TryParse(authState.User.FindFirst("WorkerId")?.Value, out var workerId))
        {
            _workerId = workerId;
        }
    }

    private async Task ShowHistoryAsync()
    {
        var result = await TaskHttpService.GetTaskMachineAssignmentHistory(new GetByGuidRequest(ProdTask.Guid!));

        if (result.IsSuccess)
        {
            // A success with a null Value gives an empty list, so the view can tell "loaded, none"
            // apart from "not loaded".
            _history = result.Value?.ToList() ?? [];
        }
        else
        {
            ToastService.ShowError(result.ErrorMessage ?? CommonResLoc[CommonRes.Error_GenericApiMessage]);
        }
    }
}
