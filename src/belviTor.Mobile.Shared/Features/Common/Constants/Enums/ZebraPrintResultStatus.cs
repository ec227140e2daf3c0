/*
 * Outcome of a label print: success, or a communication failure.
 */
namespace belviTor.Mobile.Shared.Features.Common.Constants.Enums;

public enum ZebraPrintResultStatus
{
    Success,
    CommunicationError
}
