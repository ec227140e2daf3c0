/*
 * Fetches all production lines as a plain list, with no Result wrapper.
 */
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.ProductionLines;

public interface IProdLineHttpService
{
    Task<List<ProductionLineDto>> GetProductionLinesAsync();
}
