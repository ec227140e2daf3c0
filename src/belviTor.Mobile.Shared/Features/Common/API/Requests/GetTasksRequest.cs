/*
 * Query object for task lists in which every filter is optional and starts null, while paging and
 * sorting fall back to page 1, ten items and CreatedDate ascending. The parameterless constructor
 * is declared explicitly because declaring the shortcut constructor removes the implicit one, and
 * object initializers and serializers need it.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class GetTasksRequest
{
    /// <summary>
    /// StatusId and StatusEnum are separate members, and the shortcut constructor fills only
    /// StatusEnum.
    /// </summary>
    public int? StatusId { get; set; }
    public int? PriorityId { get; set; }
    public int? WorkerId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public string? MachineGuid { get; set; }
    public string? StorageUnitGuid { get; set; }
    public string? HoldingPlaceGuid { get; set; }
    public string? TransportGuid { get; set; }
    public string? TaskGuid { get; set; }
    public string? SearchText { get; set; }
    public string? DrawingIdentifier { get; set; }
    public string? JobNumber { get; set; }
    public int? ProductionLineId { get; set; }
    public bool ShowGroupedOnly { get; set; }

    public int Page { get; set; } = 1;

    public int PageSize { get; set; } = 10;

    public string SortBy { get; set; } = "CreatedDate";

    public string SortOrder { get; set; } = "asc";

    public TaskStatus? StatusEnum { get; set; }

    public string? GroupGuid { get; set; }

    public int? GroupId { get; set; }

    public int? ProtocolId { get; set; }

    public string? ColorIdentifier { get; set; }

    public bool? AdditionalTasks { get; set; }

    public int? StorageUnitId { get; set; }

    public GetTasksRequest()
    {
    }

    /// <summary>
    /// Example: new GetTasksRequest(5, 20) gives WorkerId 5, PageSize 20 and StatusEnum NotStarted,
    /// leaves the machine, transport, holding place and task guids null, and keeps Page and sorting
    /// at their defaults.
    /// </summary>
    public GetTasksRequest(int? workerId, int pageSize, TaskStatus status = TaskStatus.NotStarted, string? machineGuid = null,
                           string? transportGuid = null, string? holdingPlaceGuid = null, string? taskGuid = null)
    {
        WorkerId = workerId;
        PageSize = pageSize;
        MachineGuid = machineGuid;
        TransportGuid = transportGuid;
        HoldingPlaceGuid = holdingPlaceGuid;
        TaskGuid = taskGuid;
        StatusEnum = status;
    }
}
