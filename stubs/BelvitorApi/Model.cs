// Stand-in for the belviTor API server: the records it keeps in memory, seeded from seed.json.
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace BelvitorApi;

public class Seed
{
    public List<User> Users { get; set; } = [];
    public List<ProductionLineDto> ProductionLines { get; set; } = [];
    public List<Machine> Machines { get; set; } = [];
    public List<Unit> StorageUnits { get; set; } = [];
    public List<Group> Groups { get; set; } = [];
    public List<TaskItem> Tasks { get; set; } = [];
    public List<ProtocolDto> Protocols { get; set; } = [];
    public List<ExtraTaskTypeDto> ExtraTaskTypes { get; set; } = [];
    public List<IndexDto> Indexes { get; set; } = [];
    public Dictionary<string, string> Labels { get; set; } = [];
}

public class User
{
    public int Id { get; set; }
    public required string Name { get; set; }
    public string? Email { get; set; }
    public required string FirstName { get; set; }
    public required string LastName { get; set; }
    public int WorkerId { get; set; }
    public required string CardNumber { get; set; }
    public List<Permissions> Permissions { get; set; } = [];
    public string FullName => $"{FirstName} {LastName}";
}

public class Machine
{
    public int Id { get; set; }
    public required string Guid { get; set; }
    public required string Name { get; set; }
    public int ProductionLineId { get; set; }
}

public class Unit
{
    public int Id { get; set; }
    public required string Guid { get; set; }
    public required string Name { get; set; }
    public StorageUnitType Type { get; set; }
    public int? ParentId { get; set; }
}

public class Group
{
    public int Id { get; set; }
    public required string Identifier { get; set; }
    public required string Guid { get; set; }
    public string? Color { get; set; }
}

public class TaskItem
{
    public int Id { get; set; }
    public required string Topic { get; set; }
    public string? Description { get; set; }
    public TaskStatus Status { get; set; } = TaskStatus.NotStarted;
    public int? ProductionLineId { get; set; }
    public int? MachineId { get; set; }
    public int? StorageUnitId { get; set; }
    public int? GroupId { get; set; }
    public int? ProtocolId { get; set; }
    public int? AuthorId { get; set; }
    public bool Extra { get; set; }
    public string? Drawing { get; set; }
    public string? Job { get; set; }
    public string? Color { get; set; }
    public string? Technology { get; set; }
    public string Priority { get; set; } = "Normalny";
    public DateTime CreatedAt { get; set; }
    public DateTime? StartedAt { get; set; }
    public DateTime? EndedAt { get; set; }
    public List<TaskWorker> Workers { get; set; } = [];
    public string Guid => $"task-{Id}";
}

public class TaskWorker
{
    public int WorkerId { get; set; }
    public WorkState WorkState { get; set; }
}

public class Hanger
{
    public int Id { get; set; }
    public required User Worker { get; set; }
    public DateTime Date { get; set; }
    public List<TaskItem> Tasks { get; set; } = [];
    public PaintQueueStatus Status { get; set; }
}
