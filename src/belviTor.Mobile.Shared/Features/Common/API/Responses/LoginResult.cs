/*
 * Holds a login outcome; IsSuccess is true exactly when ErrorMessage is null, whatever the token
 * values are.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class LoginResult
{
    public bool IsSuccess => ErrorMessage == null;
    public string? AccessToken { get; set; }
    public string? RefreshToken { get; set; }
    public string? ErrorMessage { get; set; }
    public UserDto? User { get; set; }
}
