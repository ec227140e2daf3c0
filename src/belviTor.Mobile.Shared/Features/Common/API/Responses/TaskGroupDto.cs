/*
 * Task group with an id, an identifier that starts as an empty string and an optional description.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class TaskGroupDto
{
    public int Id { get; set; }

    public string Identifier { get; set; } = string.Empty;

    public string? Description { get; set; }
}
