/*
 * Card login payload made of a card number and a device identifier and name, all required strings.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class CardLoginRequest
{
    public required string CardNumber { get; set; }
    public required string DeviceIdentifier { get; set; }
    public required string DeviceName { get; set; }
}
