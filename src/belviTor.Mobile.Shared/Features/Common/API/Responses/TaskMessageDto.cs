/*
 * Task message that can reply to another message and hold its own replies, forming a thread;
 * PostedAt defaults to local time at construction.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class TaskMessageDto
{
    public UserBaseInfoDto? User { get; set; }
    public DateTime PostedAt { get; set; } = TimeProvider.System.GetLocalNow().DateTime;
    public required string Text { get; set; }
    public int? ReplyToId { get; set; }
    public TaskMessageDto? ReplyTo { get; set; }
    public IEnumerable<TaskMessageDto>? Replies { get; set; }
}
