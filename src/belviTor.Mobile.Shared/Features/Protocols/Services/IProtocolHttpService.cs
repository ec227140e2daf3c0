/*
 * Lists the protocols that match a request and changes a protocol's status, where the status call
 * takes a CompleteProtocolPickingRequest.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.Protocols.Services;

public interface IProtocolHttpService
{
    Task<Result<IEnumerable<ProtocolDto>>> GetProtocolsAsync(GetProtocolsRequest request);

    Task<Result> ChangeProtocolStatusAsync(CompleteProtocolPickingRequest request);
}
