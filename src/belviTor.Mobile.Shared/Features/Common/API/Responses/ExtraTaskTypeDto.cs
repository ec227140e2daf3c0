/*
 * Holds an extra task type's id and a description that defaults to empty.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class ExtraTaskTypeDto
{
    public int Id { get; set; }
    public string Description { get; set; } = string.Empty;
}
