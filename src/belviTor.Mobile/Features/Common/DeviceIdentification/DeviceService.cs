/*
 * Reports fixed placeholder values for the device identifier and name instead of reading anything
 * from the device.
 */
using belviTor.Mobile.Shared.Features.Common.Services.DeviceIdentification;
namespace belviTor.Mobile.Features.Common.DeviceIdentification
{
	internal class DeviceService : IDeviceService
	{
		public string GetDeviceIdentifier()
		{			
			return "DEVICE_IS_NOT_ANDROID";
		}

		public string GetDeviceName()
		{
			return "-";
		}
	}
}
