/*
 * Logs a user in by card, posting the request through the shared POST helper and turning a failure
 * into a LoginResult that holds only an error message.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Account.Services;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Services.Http;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Features.Account.Services;

public class AccountHttpService(IHttpClientFactory httpClientFactory, AuthenticationStateProvider authStateProvider, ILogger<BaseHttpService> logger, IStringLocalizer<CommonRes> commonLoc) : BaseHttpService(httpClientFactory, authStateProvider, logger, commonLoc), IAccountHttpService
{
	private const string _apiPrefix = "/v1/login";
	public async Task<LoginResult> LoginAsync(CardLoginRequest request)
	{
		var url = new Uri($"{_apiPrefix}/card", UriKind.Relative);
		var result = await PostAsync<CardLoginRequest, LoginResult>(url, request);
		// A returned value wins even when the call is flagged as failed; otherwise field errors
		// become lines like 'Card: required', and the single message is used only when none exist.
		return result.IsSuccess || result.Value is not null
			? result.Value!
			: new LoginResult
			{
				ErrorMessage = result.Errors?.Count > 0 ? FormatErrors(result.Errors) : result.ErrorMessage
			};
	}
}
