/*
 * Positional record that pairs a sequence of tasks with a separate total task count.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public record TaskListResponse(IEnumerable<ProductionTaskDto> Tasks, int TotalTaskCount);
