/*
 * Names a storage unit and a parent storage unit by required guid strings.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class ChangeStorageUnitLocationRequest
{
    public required string StorageUnitGuid { get; set; }
    public required string ParentStorageUnitGuid { get; set; }
}
