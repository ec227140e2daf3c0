/*
 * Shows one group of paint-shop tasks with a group tick box and a virtualized list of task rows,
 * and restores the scroll position once after the first render through a JavaScript helper.
 * Ticking the group writes the same flag to the group and to every task in it, re-renders, then
 * raises TaskSelectionChanged. A single row's change also raises TaskSelectionChanged and
 * re-renders, so the parent hears of every selection change but receives no data with it.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Tasks.Dtos;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace belviTor.Mobile.Shared.Components.Tasks;

public partial class PaintshopTasks : ComponentBase
{
    [Parameter]
    public required AggregatedProductionTask<PaintshopParent> AggregatedTask { get; set; }
    [Parameter]
    public required int WorkerId { get; set; }
    [Parameter]
    public string UniqueId { get; set; }
    [Parameter]
    public EventCallback TaskSelectionChanged { get; set; }

    [Inject]
    public required IStringLocalizer<ProductionTaskRes> ProdTaskLoc { get; set; }
    [Inject]
    public required ITaskHttpService TaskHttpService { get; set; }
    [Inject]
    public required IToastService ToastService { get; set; }
    [Inject]
    public required IStringLocalizer<CommonRes> CommonResLoc { get; set; }
    [Inject]
    public required IJSRuntime JSRuntime { get; set; } // Wstrzyknij IJSRuntime


    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Restoring only on the first render stops later re-renders, such as the one after each
        // tick, from moving the scroll back.
        if (firstRender)
        {
            // Przywrócenie pozycji scrolla po załadowaniu strony
            await RestoreScrollPositionAsync();
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task HandleGroupSelectChanged(ChangeEventArgs e)
    {
        // An unparsable value skips the update, but TaskSelectionChanged is still raised below.
        if (bool.TryParse(e.Value?.ToString(), out bool result))
        {
            AggregatedTask.IsSelected = result; // Zaznacza grupę
            foreach (var task in AggregatedTask.Tasks) // Aktualizuje stan wszystkich zadań w grupie
            {
                task.IsSelected = result;
            }

            await InvokeAsync(StateHasChanged);
        }

        await TaskSelectionChanged.InvokeAsync();
    }

    private async Task HandleSelectionChangedAsync(ProductionTaskDto task)
    {
        await TaskSelectionChanged.InvokeAsync();
        await InvokeAsync(StateHasChanged);
    }

    private async Task RestoreScrollPositionAsync()
    {
        // If the page's JavaScript has no scrollHelper.restoreScrollPosition function, this call
        // throws.
        await JSRuntime.InvokeVoidAsync("scrollHelper.restoreScrollPosition");
    }
}
