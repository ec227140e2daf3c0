/*
 * Role with an optional level, name and permission collection; every member except Id is nullable.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class RoleDto
{
    public int Id { get; set; }

    public int? Level { get; set; }

    public string? Name { get; set; }

    public ICollection<PermissionDto>? Permissions { get; set; }
}
