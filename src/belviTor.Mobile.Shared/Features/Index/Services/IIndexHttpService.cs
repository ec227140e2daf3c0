/*
 * Fetches an index by its guid, wrapped in a Result rather than returned bare.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;

namespace belviTor.Mobile.Shared.Features.Index.Services
{
    public interface IIndexHttpService
    {
        Task<Common.API.Responses.Result<Common.API.Responses.IndexDto>> GetIndexAsync(GetByGuidRequest request);
    }
}
