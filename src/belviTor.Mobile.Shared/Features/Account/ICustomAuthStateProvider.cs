/*
 * Declares calls that read the authentication state, mark a user signed in from a LoginResult, and
 * sign the user out.
 */
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using Microsoft.AspNetCore.Components.Authorization;

namespace belviTor.Mobile.Shared.Features.Account;
public interface ICustomAuthStateProvider
{
    Task<AuthenticationState> GetAuthenticationStateAsync();
    void AuthenticateUser(LoginResult login);

    void LogoutUser();
}
