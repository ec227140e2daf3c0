/*
 * A person's first and last name, both optional, from API responses.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class UserBaseInfoDto
{
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
}
