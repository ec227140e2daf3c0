/*
 * Holds storage unit task state: the last request, a guid, the parent unit and filter options.
 * ClearState nulls all four, including LastGuid despite its non-nullable type, so a read after
 * clearing can return null.
 */
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.Common.StateManagement;

public class StorageUnitTasksStateService : IStateService
{
    public GetTasksRequest? LastTasksRequest { get; set; }
    public string LastGuid { get; set; } = null!;
    public StorageUnitDto? ParentStorageUnit { get; set; }
    public TasksFilterOptions? FilterOptions { get; set; }

    public void ClearState()
    {
        LastTasksRequest = null;
        LastGuid = null!;
        ParentStorageUnit = null;
        FilterOptions = null;
    }
}
