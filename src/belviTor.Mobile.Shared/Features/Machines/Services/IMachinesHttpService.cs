/*
 * Fetches a machine by its guid, returned as a bare MachineDto with no Result wrapper.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;

namespace belviTor.Mobile.Shared.Features.Machines.Services
{
    public interface IMachinesHttpService
    {
        Task<Common.API.Responses.MachineDto> GetMachineAsync(GetByGuidRequest request);
    }
}
