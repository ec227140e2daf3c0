/*
 * Priority with a required name and an optional CSS class.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class TaskPriorityDto
{
    public required string Name { get; set; }
    public string? CssClass { get; set; }
}
