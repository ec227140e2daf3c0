// Stand-in for the Zebra printer SDK's Zebra.Sdk.Printer namespace (the real SDK is not served here):
// the printer status read from the ZPL host status query (~HS).
using Zebra.Sdk.Comm;

namespace Zebra.Sdk.Printer;

public class ZebraPrinterLanguageUnknownException(string message) : Exception(message);

public class PrinterStatus
{
    public bool isReadyToPrint { get; init; }
    public bool isPaused { get; init; }
    public bool isHeadOpen { get; init; }
    public bool isPaperOut { get; init; }
}

public class ZebraPrinter(TcpConnection connection)
{
    /// <summary>
    /// ~HS answers three STX...ETX strings: in the first, field 2 is paper out and field 3 pause;
    /// in the second, field 3 is head open.
    /// </summary>
    public PrinterStatus GetCurrentStatus()
    {
        var strings = connection.SendAndWaitForResponse("~HS", 3)
            .Split('\u0003', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => s.Trim().TrimStart('\u0002').Split(','))
            .ToList();
        if (strings.Count < 3 || strings[0].Length < 3 || strings[1].Length < 3)
        {
            throw new ZebraPrinterLanguageUnknownException("The printer gave no ZPL host status");
        }

        var paperOut = strings[0][1] == "1";
        var paused = strings[0][2] == "1";
        var headOpen = strings[1][2] == "1";
        return new PrinterStatus
        {
            isPaperOut = paperOut,
            isPaused = paused,
            isHeadOpen = headOpen,
            isReadyToPrint = !(paperOut || paused || headOpen)
        };
    }
}

public static class ZebraPrinterFactory
{
    public static ZebraPrinter GetInstance(TcpConnection connection) => new(connection);
}
