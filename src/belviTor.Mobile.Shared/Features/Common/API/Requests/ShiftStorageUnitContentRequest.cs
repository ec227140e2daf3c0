/*
 * Names a source storage unit and a target storage unit by required guid strings.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class ShiftStorageUnitContentRequest
{
    public required string StorageUnitGuid { get; set; }
    public required string TargetStorageUnitGuid { get; set; }
}
