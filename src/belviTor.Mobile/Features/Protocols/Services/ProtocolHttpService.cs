/*
 * Wraps the protocol endpoints of the API: one POST that completes picking and one GET that lists
 * protocols by status. Both build a relative URI under the shared prefix and hand the base
 * service's Result straight to the caller.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Protocols.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Features.Protocols.Services;

public class ProtocolHttpService : BaseHttpService, IProtocolHttpService
{
    const string _apiPrefix = "/v1/protocols";

    public ProtocolHttpService(IHttpClientFactory httpCLientFactory, AuthenticationStateProvider authStateProvider, ILogger<BaseHttpService> logger, IStringLocalizer<CommonRes> commonLoc) :
        base(httpCLientFactory, authStateProvider, logger, commonLoc)
    {
    }

    /// <summary>
    /// Posts the request to the complete-picking endpoint; the base task is returned without
    /// awaiting.
    /// </summary>
    public Task<Result> ChangeProtocolStatusAsync(CompleteProtocolPickingRequest request)
    {
        var url = new Uri($"{_apiPrefix}/complete-picking", UriKind.Relative);

        return PostAsync(url, request);
    }

    public Task<Result<IEnumerable<ProtocolDto>>> GetProtocolsAsync(GetProtocolsRequest request)
    {
        // Status is interpolated with its default string form and is not URL-escaped; the whole
        // request object is also passed to the base GET.
        var url = new Uri($"{_apiPrefix}?status={request.Status}", UriKind.Relative);

        return GetAsync<GetProtocolsRequest, IEnumerable<ProtocolDto>>(url, request);
    }
}
