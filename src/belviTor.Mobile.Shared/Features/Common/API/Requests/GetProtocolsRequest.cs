/*
 * Wraps one ProtocolStatus value from the primary constructor; it can still be set afterwards.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class GetProtocolsRequest(ProtocolStatus status)
{
    public ProtocolStatus Status { get; set; } = status;
}
