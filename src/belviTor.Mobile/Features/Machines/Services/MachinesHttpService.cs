/*
 * Fetches a machine by its GUID from the API through the inherited GetAsync and unwraps the result
 * to the DTO alone.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Machines.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace belviTor.Mobile.Features.Machines.Services;

/// <inheritdoc/>
public class MachinesHttpService : BaseHttpService, IMachinesHttpService
{
    private const string _apiPrefix = "/v1/machines?";

    public MachinesHttpService(
        IHttpClientFactory httpClientFactory,
        AuthenticationStateProvider authStateProvider,
        ILogger<BaseHttpService> logger,
        IStringLocalizer<CommonRes> commonLoc) :
        base(httpClientFactory, authStateProvider, logger, commonLoc)
    {
    }

    /// <inheritdoc/>
    public async Task<MachineDto> GetMachineAsync(GetByGuidRequest request)
    {
        Uri uri = new($"{_apiPrefix}guid={request.Guid}", UriKind.Relative);
        // Builds /v1/machines?guid=<guid>, the same query shape the index service uses.
        var response = await GetAsync<GetByGuidRequest, MachineDto>(uri, request);

        // Only Value is returned, so the caller receives the DTO without the result's success
        // status. What Value holds on a failed result depends on Result.
        return response.Value;
    }
}
