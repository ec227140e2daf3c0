/*
 * Holds a task group's identifiers, color, tasks and three task counts; the counts are separate
 * values and are not computed from Tasks.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class GroupTasksDto
{
    public int GroupId { get; set; }
    public string? GroupIdentifier { get; set; }
    public string? GroupGuid { get; set; }
    public string? GroupColor { get; set; }
    public IEnumerable<ProductionTaskDto> Tasks { get; set; } = [];
    public int CurrentTasksCount { get; set; }
    public int TotalTasksCount { get; set; }
    public int CompletedTasksCount { get; set; }
}
