/*
 * The static import exposes PermissionDto.NotificationSettings without its prefix, and each
 * settings object starts with its own default matrix.
 */
using static belviTor.Mobile.Shared.Features.Common.API.Responses.PermissionDto;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;
public class UserSettingsDto
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public NotificationSettings NotificationSettings { get; set; } = new();
}
