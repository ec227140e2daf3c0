/*
 * Pairs a scan's type string with its data string as a positional record.
 */
namespace belviTor.Mobile.Shared.Features.DataWedge.Models;

public record ScannerObject(string Type, string Data);
