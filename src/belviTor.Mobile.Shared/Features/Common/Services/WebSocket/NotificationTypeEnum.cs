/*
 * Kinds of task notification, each given an explicit value so its number stays fixed even if the
 * members are reordered.
 */
namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;

/// <summary>
/// Enum for notification types.
/// </summary>
public enum NotificationTypeEnum
{
    UserAddedToTask = 0,
    UserMentioned = 1,
    TaskUpdated = 2,
    MessageAdded = 3,
    TaskCompleted = 4,
    UserRemovedFromTask = 5,
    TaskCancelled = 6
}
