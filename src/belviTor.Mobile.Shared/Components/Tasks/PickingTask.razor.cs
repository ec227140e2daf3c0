/*
 * One row of the picking list: the task's number and topic, ticked once it has been scanned.
 */
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Components.Tasks;

public partial class PickingTask : ComponentBase
{
    [Parameter]
    public required ProductionTaskDto ProdTask { get; set; }
    [Parameter]
    public required int Index { get; set; }
    [Parameter]
    public bool IsChecked { get; set; }
}
