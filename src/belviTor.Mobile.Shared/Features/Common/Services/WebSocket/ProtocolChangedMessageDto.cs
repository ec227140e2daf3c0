/*
 * Describes a protocol change: its type, the protocol id, the sender's id and full name, and the
 * affected task ids. The only constructor takes all five values, so the null! initializers are
 * always replaced by whatever the caller passes.
 */
using System;
using System.Collections.Generic;

namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
public class ProtocolChangedMessageDto
{
    public ProtocolChangedMessageType Type { get; set; }
    public int ProtocolId { get; set; }
    public int SenderId { get; set; }
    public string SenderFullName { get; set; } = null!;
    public IEnumerable<int> TaskIds { get; set; } = null!;

    public ProtocolChangedMessageDto(ProtocolChangedMessageType type, int protocolId, int senderId, string senderFullName, IEnumerable<int> taskIds)
    {
        Type = type;
        ProtocolId = protocolId;
        SenderId = senderId;
        SenderFullName = senderFullName;
        TaskIds = taskIds;
    }
}
