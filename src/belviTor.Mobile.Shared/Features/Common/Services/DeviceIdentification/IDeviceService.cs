/*
 * Gives an identifier and a name for the device the app runs on.
 */
namespace belviTor.Mobile.Shared.Features.Common.Services.DeviceIdentification;

public interface IDeviceService
{
    string GetDeviceIdentifier();
    string GetDeviceName();
}
