/*
 * Flat view of one production task: identity, plan timing, technology, line, machine, drawing,
 * job, status, workers, messages, storage location and group counters. Nested DTOs carry the
 * related data, and Parent lets a task point to another task of the same type.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class ProductionTaskDto
{
    public int Id { get; set; }
    /// <summary>
    /// The property is nullable, yet it starts as an empty string rather than null.
    /// </summary>
    public string? ButtonClass { get; set; } = "";
    public string? Guid { get; set; }
    /// <summary>
    /// Starts as an empty list, so workers can be enumerated without a null check until someone
    /// replaces the list.
    /// </summary>
    public ICollection<TaskWorkerDto> Workers { get; set; } = new List<TaskWorkerDto>();

    public int ProductionPlan_Id { get; set; }
    public int? ProductionPlan_TimeInSeconds { get; set; }
    public DateTime ProductionPlan_Start { get; set; }
    public DateTime ProductionPlan_End { get; set; }
    public string? ProductionPlan_DrawingName { get; set; }
    public string? TechnologyName { get; set; }
    public string? TechnologyIdentifier { get; set; }
    public string? ProductionLineName { get; set; }
    public string? MachineName { get; set; }
    public string? Description { get; set; }
    public string? Topic { get; set; }
    public string? DrawingIdentifier { get; set; }
    public string? DrawingName { get; set; }
    public string? ColorColor { get; set; }
    public string? JobName { get; set; }
    public string? JobNumber { get; set; }
    /// <summary>
    /// Priority is required, so an object initializer that omits it does not compile.
    /// </summary>
    public required TaskPriorityDto Priority { get; set; }
    public TaskStatusDto? Status { get; set; }
    public DateTime? StartedAt { get; set; }
    public DateTime? EndedAt { get; set; }
    public UserBaseInfoDto? CreatedBy { get; set; }
    public UserBaseInfoDto? UpdatedBy { get; set; }
    /// <summary>
    /// Both timestamps default to local wall-clock time from TimeProvider.System when the object is
    /// built, so an unset UpdatedAt is not null.
    /// </summary>
    public DateTime CreatedAt { get; set; } = TimeProvider.System.GetLocalNow().DateTime;
    public DateTime? UpdatedAt { get; set; } = TimeProvider.System.GetLocalNow().DateTime;
    public ProductionTaskDto? Parent { get; set; }
    public IEnumerable<TaskMessageDto>? Messages { get; set; }
    public string? CurrentPlace { get; set; }
    public StorageUnitDto? StorageUnit { get; set; }
    public int? StorageUnitId { get; set; }
    public string? GroupIdentifier { get; set; }
    public int? GroupId { get; set; }
    public string? GroupGuid { get; set; }
    public int? CurrentGroupCount { get; set; }
    public int? TotalGroupCount { get; set; }
    public int? CompletedCount { get; set; }
    public bool IsOnTransport { get; set; }
    public bool IsSelected { get; set; }
    public TaskGroupDto? TaskGroup { get; set; }
}
