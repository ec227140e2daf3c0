/*
 * User account from the API: id, required name, optional email, first and last names, worker id
 * and roles.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class UserDto
{
    public int Id { get; set; }
    public required string Name { get; set; }
    public string? Email { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public int? WorkerId { get; set; }
    public ICollection<RoleDto>? Roles { get; set; }
}
