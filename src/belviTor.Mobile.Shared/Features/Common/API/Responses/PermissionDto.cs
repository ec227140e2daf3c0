/*
 * Permission record whose equality uses only Id and Name. It also nests the notification types and
 * per-type channel settings, which default to email only.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class PermissionDto
{
    public int Id { get; set; }

    public required string Name { get; set; }

    public string? Description { get; set; }

    public required string PermissionKey { get; set; }

    /// <summary>
    /// Description and PermissionKey are ignored here, so two permissions with equal Id and Name
    /// but different keys count as one entry in a hash set.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is PermissionDto dto &&
               Id == dto.Id &&
               Name == dto.Name;
    }

    /// <summary>
    /// Hashes the same two fields that Equals compares, which keeps hash-based collections
    /// consistent.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Id, Name);
    }

    public enum NotificationType
    {
        UserAddedToTask,
        UserMentioned,
        TaskUpdated,
        MessageAdded,
        TaskCompleted,
        UserRemovedFromTask
    }

    public class NotificationSettings
    {
        /// <summary>
        /// Property initializers run before this body, so the list is empty here and gets one item
        /// per NotificationType, six in all, each with email on and push and SMS off.
        /// </summary>
        public NotificationSettings()
        {
            if (NotificationMatrix.Count == 0)
            {
                foreach (var notificationType in Enum.GetValues<NotificationType>())
                {
                    NotificationMatrix.Add(new NotificationMatrixItem(notificationType, true, false, false));
                }
            }
        }

        public IList<NotificationMatrixItem> NotificationMatrix { get; set; } = new List<NotificationMatrixItem>();

        public class NotificationMatrixItem
        {
            public NotificationMatrixItem(NotificationType notificationType, bool email, bool push, bool sms)
            {
                NotificationType = notificationType;
                Email = email;
                Push = push;
                Sms = sms;
            }

            public NotificationType NotificationType { get; set; }
            public bool Email { get; set; }
            public bool Push { get; set; }
            public bool Sms { get; set; }
        }
    }
}
