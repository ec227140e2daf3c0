/*
 * Reports the form factor and the platform the app is running on, as strings.
 */
namespace belviTor.Mobile.Shared.Services;

public interface IFormFactor
{
    string GetFormFactor();
    string GetPlatform();
}
