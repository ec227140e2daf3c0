/*
 * States that a printer status check can report, from ready to unknown failure.
 */
namespace belviTor.Mobile.Shared.Features.Common.Constants.Enums;

public enum ZebraPrinterStatus
{
    ReadyToPrint,
    Paused,
    HeadOpen,
    PaperOut,
    CannotPrint,
    MacNotSupported,
    ConnectionError,
    UnknownError
}
