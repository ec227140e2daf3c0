/*
 * Defines event arguments that wrap a TaskChangedMessage, and that message: text, optional
 * recipient ids, a notification type, a timestamp, a user name and the task id it concerns.
 */
using System;
using System.Collections.Generic;

namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
public class TaskChangedEventArgs : EventArgs
{
    public TaskChangedMessage Message { get; }

    public TaskChangedEventArgs(TaskChangedMessage message)
    {
        Message = message;
    }
}
public class TaskChangedMessage
{
    public string? Message { get; set; }
    public List<int>? Recipients { get; set; }
    public NotificationTypeEnum Type { get; set; }
    public DateTime Timestamp { get; set; }
    public string? UserName { get; set; }
    public int TaskId { get; set; }
}
