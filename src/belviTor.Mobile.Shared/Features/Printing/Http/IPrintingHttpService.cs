/*
 * Fetches a label by its code, wrapped in a Result that holds a LabelDto.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;

namespace belviTor.Mobile.Shared.Features.Printing.Http;

public interface IPrintingHttpService
{
    Task<Common.API.Responses.Result<Common.API.Responses.LabelDto>> GetLabelAsync(GetLabelByCodeRequest request);
}
