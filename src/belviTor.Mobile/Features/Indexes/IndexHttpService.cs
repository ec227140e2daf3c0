/*
 * Fetches a single index from the API by its GUID by building a relative query URI and passing it,
 * with the request, to the inherited GetAsync, whose Result is returned unchanged.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Index.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace belviTor.Mobile.Features.Indexes;

/// <inheritdoc/>
public class IndexHttpService : BaseHttpService, IIndexHttpService
{
    /// <summary>
    /// Ends with '?' so the query parameter can be appended straight after it.
    /// </summary>
    private const string _apiPrefix = "/v1/indexes?";

    public IndexHttpService(
        IHttpClientFactory httpClientFactory,
        AuthenticationStateProvider authStateProvider,
        ILogger<BaseHttpService> logger,
        IStringLocalizer<CommonRes> commonLoc) :
        base(httpClientFactory, authStateProvider, logger, commonLoc)
    {
    }

    /// <inheritdoc/>
    public async Task<Result<IndexDto>> GetIndexAsync(GetByGuidRequest request)
    {
        // For a GUID g this gives the relative URI /v1/indexes?guid=g.
        Uri uri = new($"{_apiPrefix}guid={request.Guid}", UriKind.Relative);

		return await GetAsync<GetByGuidRequest, IndexDto>(uri, request);
    }
}
