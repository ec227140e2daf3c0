/*
 * Renders one paint-shop task row and handles its tick box and QR label printing. A tick box
 * change is parsed to a bool, stored on the task and passed up through SelectionChanged. The print
 * button sends the task's identifier, drawing, colour, job, group count and line name to the print
 * service, and shows a localized connection error toast on any result other than success.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Constants.Enums;
using belviTor.Mobile.Shared.Features.Printing;
using belviTor.Mobile.Shared.Features.Tasks.Dtos;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Shared.Components.Tasks;

public partial class PaintshopTask : ComponentBase
{
    [Inject]
    public required IStringLocalizer<ProductionTaskRes> ProdTaskLoc { get; set; }
    [Inject]
    public required IStringLocalizer<CommonRes> CommonResLoc { get; set; }
    [Inject]
    public required NavigationManager NavigationManager { get; set; }
    [Inject]
    public required ITaskHttpService TaskHttpService { get; set; }
    [Inject]
    public required IToastService ToastService { get; set; }
    [Inject]
    public required IPrintService PrintService { get; set; }

    [Parameter]
    public required ProductionTaskDto ProdTask { get; set; }
    [Parameter]
    public required int Index { get; set; }
    [Parameter]
    public EventCallback<ProductionTaskDto> SelectionChanged { get; set; }

    private async Task OnSelectionChanged(ChangeEventArgs e)
    {
        // Values that don't parse as a bool are ignored, so neither the task nor the parent is
        // touched.
        if (bool.TryParse(e.Value?.ToString(), out bool result))
        {
            ProdTask.IsSelected = result;
            await SelectionChanged.InvokeAsync(ProdTask);
        }
    }

    private async Task PrintQRAsync(ProductionTaskDto task)
    {
        // Tasks that have a GroupGuid all print that shared Guid; the task's own Guid is used only
        // when GroupGuid is null.
        var result = await PrintService.PrintDefaultZplAsync(
            task.GroupGuid ?? task.Guid, 
            task.DrawingIdentifier,
            task.ColorColor,
            task.JobNumber,
            task.CurrentGroupCount,
            task.ProductionLineName
        );
        
        // Wyświetl komunikat o błędzie tylko jeśli coś poszło nie tak
        if (result != ZebraPrintResultStatus.Success)
        {
            ToastService.ShowError(CommonResLoc[CommonRes.ConnectionError]);
        }
    }
}
