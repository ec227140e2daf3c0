/*
 * Pairs a production task with its integer position.
 */
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Pages;

public class IndexedTask
{
    public ProductionTaskDto Task { get; set; }
    public int Index { get; set; }
}
