/*
 * Reports the device idiom as text, and the platform with its OS version, such as "Android - 13".
 */
using belviTor.Mobile.Shared.Services;
using Microsoft.Maui.Devices;

namespace belviTor.Mobile.Services;

public class FormFactor : IFormFactor
{
    public string GetFormFactor()
    {
        //simple example to display the device type
        return DeviceInfo.Idiom.ToString();
    }

    public string GetPlatform()
    {
        return  $"{DeviceInfo.Platform} - {DeviceInfo.VersionString}";
    }
}
