/*
 * Status display data in which Status defaults to NotStarted and all three flags start false.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using Task = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class TaskStatusDto
{
    public required string Name { get; set; }
    public string? CssClass { get; set; }
    public Task Status { get; set; } = Task.NotStarted;
    public bool IsFailure { get; set; } = false;
    public bool IsCompleted { get; set; } = false;
    public bool RequiresInspection { get; set; } = false;
}
