/*
 * Groups a parent of type T with its production tasks and a selection flag; Tasks stays unset
 * until it is assigned.
 */
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.Tasks.Dtos;

public class AggregatedProductionTask<T>
{
    public required T Parent { get; set; }

    public IList<ProductionTaskDto> Tasks { get; set; } = null!;

    public bool IsSelected { get; set; }
}
