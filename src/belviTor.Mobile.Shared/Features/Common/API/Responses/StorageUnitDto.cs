/*
 * Storage unit node that can hold tasks and child units, forming a tree through Children.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class StorageUnitDto
{
    public int Id { get; set; }
    /// <summary>
    /// default! leaves Type null after construction while telling the compiler it is non-null, so
    /// it must be assigned before it is read.
    /// </summary>
    public StorageUnitTypeDto Type { get; set; } = default!;
    public string? Guid { get; set; } = default!;
    public string? Name { get; set; } = default!;
    public string? Description { get; set; } = default!;
    public string? Identifier { get; set; }
    public int? RegionTypeId { get; set; }
    public string? RegionTypeName { get; set; }
    public string? DisplayName { get; set; }
    /// <summary>
    /// Tasks and Children start as empty lists, though either may later be set to null.
    /// </summary>
    public ICollection<ProductionTaskDto>? Tasks { get; set; } = new List<ProductionTaskDto>();
    public int? TasksCount { get; set; }
    public ICollection<StorageUnitDto>? Children { get; set; } = new List<StorageUnitDto>();
    public string? RegionDisplayName { get; set; }
}
