/*
 * Prints labels on a Zebra printer over a TCP connection and reports the printer's status. The
 * target IP and port are held in properties, set at construction from saved preferences and
 * changeable with SetCurrentPrinter. Each status check or print opens a new connection to that
 * address and closes it afterwards. Labels come from a ZPL template with @@ markers, which starts
 * as a built-in string and may be replaced in the background by the newest template from the API.
 * Blocking Zebra SDK calls run through Task.Run so awaiting callers are not held up.
 */
using System.Text;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.Constants.Enums;
using belviTor.Mobile.Shared.Features.Printing;
using belviTor.Mobile.Shared.Features.Printing.Http;
using Microsoft.Extensions.Logging;
using Zebra.Sdk.Comm;
using Zebra.Sdk.Printer;

namespace belviTor.Mobile.Features.Printing;

/// <summary>
/// Serwis odpowiedzialny za komunikację z drukarkami ZPL.
/// </summary>
public class PrintService : IPrintService
{
    /// <summary>
    /// These start at 0 and empty only until the constructor applies the saved preference values.
    /// </summary>
    public int PrinterPort { get; set; } = 0;
    public string PrinterIp { get; set; } = string.Empty;
    private readonly IPrintingHttpService _printingHttpService;
    private readonly ILogger<PrintService> _logger;

    private string _defaultZplQrCode = "^XA\r\n^CI28\r\n^FWB\r\n^LH20,40\r\n^BQN,2,7,Q,5\r\n^FDQA,@@code^FS\r\n^FO190,0\r\n^A0,18\r\n^FB175,3,0,C,0\r\n^FD@@drawingIdentifier\\&^FS\r\n^FO225,0\r\n^A0,18\r\n^FB175,3,0,C,0\r\n^FD@@color\\&^FS\r\n^FO245,0\r\n^A0,18\r\n^FB175,3,0,C,0\r\n^FD@@job\\&^FS\r\n^FO280,0\r\n^A0,18\r\n^FB175,3,0,C,0\r\n^FD@@tasksCount\\&^FS\r\n^FO310,0\r\n^A0,18\r\n^FB175,3,0,C,0\r\n^FD@@productionLine\\&^FS\r\n^XZ";

    public PrintService(IPrintingHttpService printingHttpService, ILogger<PrintService> logger)
    {
        _printingHttpService = printingHttpService;
        _logger = logger;
        // Prefill from preferences
        string ip = Microsoft.Maui.Storage.Preferences.Get("PrinterIp", string.Empty);
        // Without a saved port, the default ZPL TCP port constant is used; without a saved IP, the
        // address stays empty.
        int port = Microsoft.Maui.Storage.Preferences.Get("PrinterPort", Shared.Features.Common.Constants.Zebra.DEFAULT_ZPL_TCP_PORT);
        SetCurrentPrinter(ip, port);
        // The fetch is started without awaiting, so the constructor returns at once. Prints made
        // before the fetch finishes, or after it fails, use the built-in template. Exceptions are
        // caught and logged here because nothing else observes this task.
        _ = Task.Run(async () =>
        {
            try
            {
                await FetchNewestZpl();
            }
            catch (Exception ex)
            {
                _logger.LogError($"Failed to fetch newest ZPL: {ex.Message}");
            }
        });
    }

    private async Task FetchNewestZpl()
	{
		var request = new GetLabelByCodeRequest("QR-task");
		var result = await _printingHttpService.GetLabelAsync(request);

		// A failed call or a null value leaves the current template in place.
		if (!result.IsSuccess)
		{
			return;
		}

		if (result.Value is not null)
		{
			_defaultZplQrCode = result.Value.Content;
		}
	}

    /// <summary>
    /// Ustawia aktualnie używaną drukarkę.
    /// </summary>
    public void SetCurrentPrinter(string ip, int port)
    {
        PrinterIp = ip;
        PrinterPort = port;
    }

    /// <summary>
    /// Pobiera aktualny status drukarki Zebra.
    /// </summary>
    public async Task<ZebraPrinterStatus> GetPrinterStatusAsync()
    {
        var resultStatus = ZebraPrinterStatus.UnknownError;

        // Each call opens a new connection, closed in finally whether or not Open succeeded.
        // Exceptions other than the two caught below reach the caller after the close.
        var connection = new TcpConnection(PrinterIp, PrinterPort);

        try
        {
            await Task.Run(() => connection.Open());
            var printer = await Task.Run(() => ZebraPrinterFactory.GetInstance(connection));
            var status = await Task.Run(() => printer.GetCurrentStatus());

            // The flags are checked in a fixed order and the first match wins. A printer that is
            // both paused and out of paper reports Paused. A printer that is not ready, with none
            // of the three flags set, reports CannotPrint.
            if (status.isReadyToPrint)
            {
                resultStatus = ZebraPrinterStatus.ReadyToPrint;
            }
            else if(status.isPaused)
            {
                resultStatus = ZebraPrinterStatus.Paused;
            }
            else if(status.isHeadOpen)
            {
                resultStatus = ZebraPrinterStatus.HeadOpen;
            }
            else if(status.isPaperOut)
            {
                resultStatus = ZebraPrinterStatus.PaperOut;
            }
            else
            {
                resultStatus = ZebraPrinterStatus.CannotPrint;
            }
        }
        catch (ConnectionException)
        {
            resultStatus = ZebraPrinterStatus.ConnectionError;
        }
        catch (ZebraPrinterLanguageUnknownException)
        {
            resultStatus = ZebraPrinterStatus.UnknownError;
        }
        finally
        {
            await Task.Run(() => connection.Close());
        }

        return resultStatus;
    }

    /// <summary>
    /// Drukuje etykietę z domyślnego szablonu ZPL.
    /// </summary>
    public async Task<ZebraPrintResultStatus> PrintDefaultZplAsync(string barcode, string drawingIdentifier = null,
        string color = null, string job = null, int? tasksCount = null, string productionLine = null)
    {
        var connection = new TcpConnection(PrinterIp, PrinterPort);
        
        try
        {
            await Task.Run(() => connection.Open());
            // Markers are matched ignoring case, and null optional values become empty text, so
            // their fields print blank. For example, barcode "A1" with color "red" puts A1 in the
            // QR data and red in the color field.
            var zplData = _defaultZplQrCode.Replace("@@code", barcode, StringComparison.CurrentCultureIgnoreCase)
                .Replace("@@drawingIdentifier", drawingIdentifier ?? string.Empty, StringComparison.CurrentCultureIgnoreCase)
                .Replace("@@color", color ?? string.Empty, StringComparison.CurrentCultureIgnoreCase)
                .Replace("@@job", job ?? string.Empty, StringComparison.CurrentCultureIgnoreCase)
                .Replace("@@productionLine", productionLine ?? string.Empty, StringComparison.CurrentCultureIgnoreCase);
            // With tasksCount 3 the field reads "Etykieta grupowa. Elementów: 3", marking a group
            // label; without a value the field is empty.
            if(tasksCount.HasValue)
            {
                zplData = zplData
                    .Replace("@@tasksCount", $"Etykieta grupowa. Elementów: {tasksCount}", StringComparison.CurrentCultureIgnoreCase);
            }
            else
            {
                zplData = zplData
                    .Replace("@@tasksCount", string.Empty, StringComparison.CurrentCultureIgnoreCase);
            }
            // The filled template is sent as UTF-8 bytes, so non-ASCII text such as the 'ó' above
            // becomes multi-byte sequences.
            await Task.Run(() => connection.Write(Encoding.UTF8.GetBytes(zplData)));
            return ZebraPrintResultStatus.Success;
        }
        catch (ConnectionException)
        {
            return ZebraPrintResultStatus.CommunicationError;
        }
        catch (Exception)
        {
            // Any other failure, including one while filling the template, is also reported as
            // CommunicationError, so callers cannot tell the two cases apart.
            return ZebraPrintResultStatus.CommunicationError;
        }
        finally
        {
            // This runs after the return value is decided and closes the connection even when Open
            // failed.
            await Task.Run(() => connection.Close());
		}
	}
}
