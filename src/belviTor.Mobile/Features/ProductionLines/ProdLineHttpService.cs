/*
 * Fetches the list of production lines from the API through the shared base HTTP service, which
 * supplies the generic GET helper; the constructor only forwards its dependencies to that base.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.ProductionLines;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Features.ProductionLines;

public class ProdLineHttpService : BaseHttpService, IProdLineHttpService
{
    const string _apiPrefix = "/v1/productionlines";

    public ProdLineHttpService(IHttpClientFactory httpClientFactory, AuthenticationStateProvider authStateProvider, ILogger<BaseHttpService> logger, IStringLocalizer<CommonRes> commonLoc) :
        base(httpClientFactory, authStateProvider, logger, commonLoc)
    {
    }
    public async Task<List<ProductionLineDto>> GetProductionLinesAsync()
    {
        var url = new Uri(_apiPrefix, UriKind.Relative);

        var response = await GetAsync<List<ProductionLineDto>>(url);

        // Only the payload is handed back; the Result wrapper and its status are dropped here, and
        // the null-forgiving operator passes on whatever Value holds.
        return response.Value!;
    }
}
