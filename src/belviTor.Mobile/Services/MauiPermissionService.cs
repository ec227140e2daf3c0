/*
 * Mobile app's implementation of IPermissionService, with no members of its own.
 */
using belviTor.Mobile.Shared.Services.Permissions;

namespace belviTor.Mobile.Services;

public class MauiPermissionService : IPermissionService
{
}
