/*
 * Storage unit calls: details by guid, unloading, loading a unit with its tasks, moving it to a
 * new location and shifting its content. Details come back as a bare StorageUnitDto, while the
 * other calls are wrapped in a Result.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.StorageUnits.Services
{
    public interface IStorageUnitHttpService
    {
        Task<StorageUnitDto> GetStorageUnitDetailsAsync(GetByGuidRequest request);

        Task<Result> UnloadStorageUnitAsync(GetByGuidRequest request);

        Task<Result<StorageUnitDto>> GetWithTasksAsync(GetTasksRequest request);

        Task<Result<StorageUnitDto>> ChangeLocationAsync(ChangeStorageUnitLocationRequest request);

        Task<Result> ShiftStorageUnitContentAsync(ShiftStorageUnitContentRequest request);
    }
}
