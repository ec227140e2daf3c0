/*
 * Keeps the signed-in user in memory as a ClaimsPrincipal, built from a login result with the
 * access token and a role claim per permission, or reset to anonymous on logout. Each change is
 * pushed to Blazor subscribers, and login also tags Sentry events with the user.
 */
using belviTor.Mobile.Shared.Features.Account;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using Microsoft.AspNetCore.Components.Authorization;
using Sentry;
using System.Security.Claims;

namespace belviTor.Mobile.Features.Auth;

public class CustomAuthenticationStateProvider : AuthenticationStateProvider, ICustomAuthStateProvider
{
	/// <summary>
	/// Without an authentication type the identity is unauthenticated, so the app starts signed
	/// out.
	/// </summary>
	private ClaimsPrincipal _currentUser = new(new ClaimsIdentity());

	public override Task<AuthenticationState> GetAuthenticationStateAsync()
	{
		return Task.FromResult(new AuthenticationState(_currentUser));
	}
	public void AuthenticateUser(LoginResult login)
	{
		var claims = new List<Claim>
		{
			new(ClaimTypes.NameIdentifier, login.User.Id.ToString()),
			new(ClaimTypes.Name, login.User.Name),
			new(ClaimTypes.Email, login.User.Email ?? string.Empty),
			new("AcsCardNumber", "TODO"),
			new("AccessToken", login.AccessToken),
			new("FullName", $"{login.User.FirstName} {login.User.LastName}"),
			new("WorkerId", login.User.WorkerId?.ToString() ?? string.Empty)
		};

		if (login.User.Roles is not null)
		{
			// Permissions from all roles are merged into a set, dropping repeats by the permission
			// type's equality.
			var permissions = login.User.Roles
				.SelectMany(x => x.Permissions)
				.ToHashSet();

			foreach (var permission in permissions)
			{
				claims.Add(new Claim(ClaimTypes.Role, permission.PermissionKey));
			}
		}

		// Naming an authentication type is what makes IsAuthenticated true.
		var identity = new ClaimsIdentity(claims, "apiauth");
		_currentUser = new ClaimsPrincipal(identity);
		ConfigureSentryUser(login);
		// Listeners are notified only after the field is replaced, so they read the new user.
		NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(_currentUser)));
	}
	public void LogoutUser()
	{
		_currentUser = new ClaimsPrincipal(new ClaimsIdentity());
		NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
	}

	private static void ConfigureSentryUser(LoginResult login)
	{
		SentrySdk.ConfigureScope(scope =>
		{
			scope.User = new SentryUser
			{
				Id = login.User.Id.ToString(),
				Email = login.User.Email,
				Username = login.User.Name
			};
		});
	}
}
