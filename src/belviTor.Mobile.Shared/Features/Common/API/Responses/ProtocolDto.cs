/*
 * Protocol summary in which Id, Identifier and Status must be set at creation, while Date and
 * ClientIdn may stay null.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class ProtocolDto
{
    public required int Id { get; set; }

    public required string Identifier { get; set; }

    public DateTime? Date { get; set; }

    public string? ClientIdn { get; set; }

    public required ProtocolStatus Status { get; set; }
}
