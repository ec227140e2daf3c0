/*
 * Retrieves a ZPL label definition from the API by its code through the inherited GetAsync,
 * returning the wrapped result. PrintService calls it at construction to replace its built-in
 * label template.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Printing.Http;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace belviTor.Mobile.Features.Printing.Http;

/// <inheritdoc/>
public class PrintingHttpService : BaseHttpService, IPrintingHttpService
{
    private const string _apiPrefix = "/v1/printing";

    public PrintingHttpService(
        IHttpClientFactory httpClientFactory,
        AuthenticationStateProvider authStateProvider,
        ILogger<BaseHttpService> logger,
        IStringLocalizer<CommonRes> commonLoc) :
        base(httpClientFactory, authStateProvider, logger, commonLoc)
    {
    }

    /// <inheritdoc/>
    public async Task<Result<LabelDto>> GetLabelAsync(GetLabelByCodeRequest request)
    {
        // The code is inserted into the query string as is and is not escaped here. For example,
        // the code "QR-task" requests /v1/printing/label?code=QR-task.
        Uri uri = new($"{_apiPrefix}/label?code={request.Code}", UriKind.Relative);

		return await GetAsync<GetLabelByCodeRequest, LabelDto>(uri, request);
    }
}
