/*
 * Zebra printer access that holds a printer address and port, which can be set directly or through
 * SetCurrentPrinter, and offers a status query and a default ZPL label print.
 */
using belviTor.Mobile.Shared.Features.Common.Constants.Enums;

namespace belviTor.Mobile.Shared.Features.Printing;

public interface IPrintService
{
    string PrinterIp { get; set; }
    int PrinterPort { get; set; }

    void SetCurrentPrinter(string ip, int port);
    Task<ZebraPrinterStatus> GetPrinterStatusAsync();

    /// <summary>
    /// Only barcode is required, and every other label field defaults to null.
    /// </summary>
    Task<ZebraPrintResultStatus> PrintDefaultZplAsync(
        string barcode,
        string? drawingIdentifier = default,
        string? color = default,
        string? job = default,
        int? tasksCount = default,
        string? productionLine = default
    );
}
