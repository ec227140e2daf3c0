/*
 * Permission service contract; it declares no members, and MauiPermissionService implements it.
 */
namespace belviTor.Mobile.Shared.Services.Permissions;

public interface IPermissionService
{
}
