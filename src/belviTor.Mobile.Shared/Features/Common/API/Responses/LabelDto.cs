/*
 * Holds a label as a required code and its content.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class LabelDto
{
    public required string Code { get; set; }
    public required string Content { get; set; }
}
