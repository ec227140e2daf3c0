/*
 * Describes a storage unit type through its enum value, a required name and a guid prefix.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class StorageUnitTypeDto
{
    public StorageUnitType Type { get; set; } = default!;
    public required string Name { get; set; }
    public required string GuidPrefix { get; set; }
}
