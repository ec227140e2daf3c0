/*
 * Login and password must be set at creation; Trusted stays false unless set.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class BasicLoginRequest
{
    public required string Login { get; set; }
    public required string Password { get; set; }
    public bool Trusted { get; set; }
}
