// Stand-in for the belviTor API server: its state, the queries the app makes and the changes its
// requests ask for, computed from what the requests carry. One lock guards everything.
using System.Reflection;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace BelvitorApi;

public class Store(Seed seed)
{
    private static readonly TaskStatus[] NotActive = [TaskStatus.Completed, TaskStatus.Canceled, TaskStatus.Painting, TaskStatus.RepeatedPainting];

    private static readonly Dictionary<TaskStatus, string> StatusNames = new()
    {
        [TaskStatus.Failure] = "Błąd", [TaskStatus.Completed] = "Zakończone", [TaskStatus.RequiresInspection] = "Do kontroli",
        [TaskStatus.InProgress] = "W trakcie", [TaskStatus.NotStarted] = "Nierozpoczęte", [TaskStatus.WaitingForPrevious] = "Oczekuje na poprzednie",
        [TaskStatus.WaitingForColor] = "Oczekuje na kolor", [TaskStatus.WaitingForWarehousePicking] = "Oczekuje na kompletację",
        [TaskStatus.ReadyToBeTransferedToWarehouse] = "Gotowe do przekazania na magazyn", [TaskStatus.Canceled] = "Anulowane",
        [TaskStatus.Blocked] = "Zablokowane", [TaskStatus.Painting] = "Malowanie", [TaskStatus.RepeatedPainting] = "Ponowne malowanie",
        [TaskStatus.Picking] = "Kompletacja", [TaskStatus.ProcessError] = "Błąd procesu",
    };

    private readonly Lock _lock = new();
    private readonly Dictionary<string, User> _tokens = [];
    private readonly List<Hanger> _queue = [];
    private readonly List<TaskMachineAssignmentHistoryDto> _history = [];
    private int _nextHangerId = 1;

    public event Action<TaskChangedMessage>? TaskChanged;
    public event Action<ProtocolChangedMessageDto>? ProtocolChanged;
    public event Action? QueueChanged;

    #region Sign-in

    public Result<LoginResult> Login(CardLoginRequest request)
    {
        lock (_lock)
        {
            var user = seed.Users.FirstOrDefault(u => string.Equals(u.CardNumber, request.CardNumber, StringComparison.OrdinalIgnoreCase));
            if (user is null)
                return Fail<LoginResult>($"Nie rozpoznano karty {request.CardNumber}.");

            var token = Convert.ToHexString(Guid.NewGuid().ToByteArray());
            _tokens[token] = user;
            return Ok(new LoginResult
            {
                AccessToken = token,
                User = new UserDto
                {
                    Id = user.Id, Name = user.Name, Email = user.Email, FirstName = user.FirstName, LastName = user.LastName, WorkerId = user.WorkerId,
                    Roles = [new RoleDto { Id = user.Id, Name = "Mobile", Permissions = [.. user.Permissions.Select(p => new PermissionDto { Id = (int)p, Name = p.ToString(), PermissionKey = p.ToString() })] }]
                }
            });
        }
    }

    public User? UserOf(string token)
    {
        lock (_lock)
            return _tokens.GetValueOrDefault(token);
    }

    #endregion

    #region Queries

    /// <summary>
    /// Reads a GetTasksRequest from a query string built from its property names; empty values stay unset.
    /// </summary>
    public static GetTasksRequest ParseTasksRequest(IEnumerable<KeyValuePair<string, string>> query)
    {
        var request = new GetTasksRequest();
        foreach (var (key, value) in query)
        {
            var property = typeof(GetTasksRequest).GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property is null || string.IsNullOrEmpty(value))
                continue;
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            property.SetValue(request, type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
        }
        return request;
    }

    public TaskListResponse GetTasks(GetTasksRequest request)
    {
        lock (_lock)
        {
            var tasks = Filter(request).ToList();
            var page = tasks.Skip((Math.Max(request.Page, 1) - 1) * request.PageSize).Take(request.PageSize);
            return new TaskListResponse([.. page.Select(ToDto)], tasks.Count);
        }
    }

    public List<GroupTasksDto> GetGroups(GetTasksRequest request)
    {
        lock (_lock)
        {
            var groupIds = Filter(request).Where(t => t.GroupId is not null).Select(t => t.GroupId!.Value).Distinct().ToList();
            var withoutTask = Copy(request);
            withoutTask.TaskGuid = null;
            return [.. seed.Groups.Where(g => groupIds.Contains(g.Id))
                .Skip((Math.Max(request.Page, 1) - 1) * request.PageSize).Take(request.PageSize)
                .Select(g =>
                {
                    var tasks = Filter(withoutTask).Where(t => t.GroupId == g.Id).ToList();
                    var all = seed.Tasks.Where(t => t.GroupId == g.Id).ToList();
                    return new GroupTasksDto
                    {
                        GroupId = g.Id, GroupIdentifier = g.Identifier, GroupGuid = g.Guid, GroupColor = g.Color,
                        Tasks = [.. tasks.Select(ToDto)], CurrentTasksCount = tasks.Count, TotalTasksCount = all.Count,
                        CompletedTasksCount = all.Count(t => t.Status == TaskStatus.Completed)
                    };
                })];
        }
    }

    public TaskGroupDto? GetGroupDetails(string guid)
    {
        lock (_lock)
        {
            var group = seed.Groups.FirstOrDefault(g => g.Guid == guid) ?? GroupOf(FindTask(guid));
            return group is null ? null : new TaskGroupDto { Id = group.Id, Identifier = group.Identifier };
        }
    }

    /// <summary>A task's own code gives the task; a group label's code gives the group's first task.</summary>
    public ProductionTaskDto? GetTaskDetails(string guid)
    {
        lock (_lock)
        {
            var task = FindTask(guid) ?? seed.Tasks.FirstOrDefault(t => GroupOf(t)?.Guid == guid);
            return task is null ? null : ToDto(task);
        }
    }

    public List<TaskMachineAssignmentHistoryDto> GetHistory(string guid)
    {
        lock (_lock)
            return [.. _history.Where(h => h.TaskGuid == guid)];
    }

    public MachineDto? GetMachine(string guid)
    {
        lock (_lock)
        {
            var machine = seed.Machines.FirstOrDefault(m => string.Equals(m.Guid, guid, StringComparison.OrdinalIgnoreCase));
            var line = seed.ProductionLines.FirstOrDefault(l => l.Id == machine?.ProductionLineId);
            return machine is null ? null : new MachineDto { Id = machine.Id, Guid = machine.Guid, Name = machine.Name, ProductionLineId = machine.ProductionLineId, ProductionLineName = line?.Name };
        }
    }

    public IndexDto? GetIndex(string guid) => seed.Indexes.FirstOrDefault(i => i.Identifier == guid);

    public List<ProductionLineDto> GetProductionLines() => seed.ProductionLines;

    public List<ProtocolDto> GetProtocols(ProtocolStatus status)
    {
        lock (_lock)
            return [.. seed.Protocols.Where(p => p.Status == status)];
    }

    public LabelDto? GetLabel(string code) =>
        seed.Labels.TryGetValue(code, out var content) ? new LabelDto { Code = code, Content = content } : null;

    public List<ExtraTaskTypeDto> GetExtraTaskTypes() => seed.ExtraTaskTypes;

    public StorageUnitDto? GetStorageUnit(string guid)
    {
        lock (_lock)
        {
            var unit = FindUnit(guid);
            return unit is null ? null : ToDto(unit, null);
        }
    }

    /// <summary>The unit with its whole hierarchy, each unit counting its own tasks that pass the filter.</summary>
    public StorageUnitDto? GetStorageUnitWithTasks(GetTasksRequest request)
    {
        lock (_lock)
        {
            var unit = FindUnit(request.StorageUnitGuid);
            if (unit is null)
                return null;
            var filter = Copy(request);
            filter.StorageUnitGuid = null;
            return ToDto(unit, Filter(filter).ToList());
        }
    }

    #endregion

    #region Tasks

    public Result AssignToMachine(AssignTaskToMachineRequest request, User sender)
    {
        lock (_lock)
        {
            var machine = seed.Machines.FirstOrDefault(m => m.Guid == request.MachineGuid);
            if (machine is null)
                return Fail("Nie znaleziono maszyny.");
            var tasks = Targets(request.TaskGuid, request.AssignGroup, request.GroupId, request.TasksRequest, request.TasksCount);
            if (tasks.Count == 0)
                return Fail("Nie znaleziono zadania.");
            foreach (var task in tasks)
            {
                task.MachineId = machine.Id;
                AddWorker(task, sender.WorkerId);
                _history.Add(new TaskMachineAssignmentHistoryDto
                {
                    Date = DateTime.Now, WorkerId = sender.WorkerId, WorkerDisplayName = sender.FullName,
                    MachineGuid = machine.Guid, MachineName = machine.Name, TaskGuid = task.Guid, TaskTopic = task.Topic
                });
                Notify(task, sender, $"Zadanie {task.Topic} przypisano do maszyny {machine.Name}");
            }
            return Ok();
        }
    }

    public Result AssignToStorageUnit(AssignTaskToStorageUnitRequest request, User sender)
    {
        lock (_lock)
        {
            var unit = FindUnit(request.StorageUnitGuid);
            if (unit is null)
                return Fail("Nie znaleziono jednostki składowania.");
            var tasks = Targets(request.TaskGuid, request.AssignGroup, request.GroupId, request.TasksRequest, request.TasksCount);
            if (tasks.Count == 0)
                return Fail("Nie znaleziono zadania.");
            foreach (var task in tasks)
            {
                task.StorageUnitId = unit.Id;
                AddWorker(task, request.WorkerId ?? sender.WorkerId);
                Notify(task, sender, $"Zadanie {task.Topic} odłożono: {unit.Name}");
            }
            return Ok();
        }
    }

    public Result UnloadTask(string guid, User sender)
    {
        lock (_lock)
        {
            var task = FindTask(guid);
            if (task?.StorageUnitId is null)
                return Fail("Zadanie nie jest w żadnej jednostce składowania.");
            task.StorageUnitId = null;
            Notify(task, sender, $"Zadanie {task.Topic} zdjęto z jednostki składowania");
            return Ok();
        }
    }

    public Result ChangeStatus(ChangeTaskStatusRequest request, User sender)
    {
        lock (_lock)
        {
            var tasks = request.TaskGuids.Select(FindTask).ToList();
            if (tasks.Count == 0 || tasks.Any(t => t is null))
                return Fail("Nie znaleziono zadania.");
            foreach (var task in tasks)
                SetStatus(task!, request.NewStatus, sender);
            return Ok();
        }
    }

    public Result ChangeGroupStatus(ChangeGroupStatusRequest request, User sender)
    {
        lock (_lock)
        {
            var tasks = Targets(null, true, request.GroupId, request.TasksRequest, request.TasksCount);
            if (tasks.Count == 0)
                return Fail("Brak zadań do zmiany w tej grupie.");
            foreach (var task in tasks)
                SetStatus(task, request.NewStatus, sender);
            return Ok();
        }
    }

    public Result<ProductionTaskDto> ChangeWorkerStatus(ChangeWorkerStatusRequest request, User sender)
    {
        lock (_lock)
        {
            var task = seed.Tasks.FirstOrDefault(t => t.Id == request.TaskId);
            if (task is null)
                return Fail<ProductionTaskDto>("Nie znaleziono zadania.");
            AddWorker(task, sender.WorkerId).WorkState = request.NewStatus;
            if (request.NewStatus == WorkState.InProgress && task.Status == TaskStatus.NotStarted)
            {
                task.Status = TaskStatus.InProgress;
                task.StartedAt ??= DateTime.Now;
            }
            Notify(task, sender, $"{sender.FullName} zmienił stan pracy nad zadaniem {task.Topic}");
            return Ok(ToDto(task));
        }
    }

    public Result<ProductionTaskDto> CreateExtraTask(CreateExtraTaskRequest request, User sender)
    {
        lock (_lock)
        {
            var type = seed.ExtraTaskTypes.FirstOrDefault(t => t.Id == request.ExtraTaskTypeId);
            if (type is null)
                return Fail<ProductionTaskDto>("Nieznany typ zadania dodatkowego.");
            var task = new TaskItem
            {
                Id = seed.Tasks.Max(t => t.Id) + 1, Topic = type.Description, Extra = true, AuthorId = sender.Id, CreatedAt = DateTime.Now,
                Workers = [new TaskWorker { WorkerId = sender.WorkerId, WorkState = WorkState.NotStarted }]
            };
            seed.Tasks.Add(task);
            return Ok(ToDto(task));
        }
    }

    #endregion

    #region Storage units

    public Result<StorageUnitDto> ChangeLocation(ChangeStorageUnitLocationRequest request)
    {
        lock (_lock)
        {
            var unit = FindUnit(request.StorageUnitGuid);
            var parent = FindUnit(request.ParentStorageUnitGuid);
            if (unit is null || parent is null)
                return Fail<StorageUnitDto>("Nie znaleziono jednostki składowania.");
            if (SelfAndDescendants(unit).Contains(parent))
                return Fail<StorageUnitDto>("Jednostki nie można umieścić w niej samej.");
            unit.ParentId = parent.Id;
            return Ok(ToDto(unit, null));
        }
    }

    public Result Shift(ShiftStorageUnitContentRequest request)
    {
        lock (_lock)
        {
            var source = FindUnit(request.StorageUnitGuid);
            var target = FindUnit(request.TargetStorageUnitGuid);
            if (source is null || target is null)
                return Fail("Nie znaleziono jednostki składowania.");
            if (SelfAndDescendants(source).Contains(target))
                return Fail("Nie można przenieść zawartości do jednostki, która jest jej częścią.");
            seed.Tasks.Where(t => t.StorageUnitId == source.Id).ToList().ForEach(t => t.StorageUnitId = target.Id);
            seed.StorageUnits.Where(u => u.ParentId == source.Id).ToList().ForEach(u => u.ParentId = target.Id);
            return Ok();
        }
    }

    public Result Unload(string guid)
    {
        lock (_lock)
        {
            var unit = FindUnit(guid);
            if (unit is null)
                return Fail("Nie znaleziono jednostki składowania.");
            var units = SelfAndDescendants(unit).Select(u => u.Id).ToHashSet();
            seed.Tasks.Where(t => t.StorageUnitId is int id && units.Contains(id)).ToList().ForEach(t => t.StorageUnitId = null);
            return Ok();
        }
    }

    #endregion

    #region Picking

    public Result CompletePicking(CompleteProtocolPickingRequest request, User sender)
    {
        ProtocolChangedMessageDto message;
        lock (_lock)
        {
            var protocol = seed.Protocols.FirstOrDefault(p => p.Id == request.ProtocolId);
            if (protocol is null || protocol.Status != ProtocolStatus.Accepted)
                return Fail("Protokół nie czeka na kompletację.");
            var waiting = seed.Tasks.Where(t => t.ProtocolId == protocol.Id && t.Status == TaskStatus.WaitingForWarehousePicking).ToList();
            if (waiting.Count == 0 || waiting.Any(t => !request.TaskIds.Contains(t.Id)))
                return Fail("Nie wszystkie zadania protokołu zostały skompletowane.");
            waiting.ForEach(t => t.Status = TaskStatus.ReadyToBeTransferedToWarehouse);
            protocol.Status = ProtocolStatus.PickingFinished;
            message = new ProtocolChangedMessageDto(ProtocolChangedMessageType.ProtocolPickingCompleted, protocol.Id, sender.WorkerId, sender.FullName, [.. waiting.Select(t => t.Id)]);
        }
        ProtocolChanged?.Invoke(message);
        return Ok();
    }

    #endregion

    #region Paint shop

    public PaintshopQueueChangedMessageDto GetQueue()
    {
        lock (_lock)
        {
            return new PaintshopQueueChangedMessageDto([.. _queue.Select(h => new PaintQueueItemDto
            {
                Date = h.Date, Status = h.Status, ColorIdentifier = h.Tasks[0].Color, GroupIdentifier = GroupOf(h.Tasks[0])?.Identifier,
                PaintObject = new PaintObjectDto
                {
                    Id = h.Id, Guid = $"hanger-{h.Id}", WorkerDisplayName = h.Worker.FullName, Date = h.Date, TasksCount = h.Tasks.Count,
                    Color = h.Tasks[0].Color ?? string.Empty, DrawingIdentifier = string.Join(", ", h.Tasks.Select(t => t.Drawing).Distinct()),
                    JobNumber = string.Join(", ", h.Tasks.Select(t => t.Job).Distinct())
                }
            })], DateTime.Now);
        }
    }

    public Result AddToHanger(AddToHangerRequest request, User sender)
    {
        lock (_lock)
        {
            var tasks = seed.Tasks.Where(t => request.ProductionTaskIds.Contains(t.Id)).ToList();
            if (tasks.Count == 0 || tasks.Count != request.ProductionTaskIds.Distinct().Count())
                return Fail("Nie znaleziono zadań.");
            if (tasks.Select(t => t.Color).Distinct().Count() != 1)
                return Fail("Na jednej zawieszce mogą być tylko detale w jednym kolorze.");
            if (tasks.Any(t => _queue.Any(h => h.Tasks.Contains(t))))
                return Fail("Detal jest już na zawieszce.");
            tasks.ForEach(t => t.Status = TaskStatus.Painting);
            _queue.Add(new Hanger { Id = _nextHangerId++, Worker = sender, Date = DateTime.Now, Tasks = tasks });
        }
        QueueChanged?.Invoke();
        return Ok();
    }

    public Result FinishHanger(int id) => ChangeHanger(id, hanger =>
    {
        _queue.Remove(hanger);
        hanger.Tasks.ForEach(t => { t.Status = TaskStatus.Completed; t.EndedAt = DateTime.Now; });
    });

    public Result RepeatHanging(int id) => ChangeHanger(id, hanger =>
    {
        hanger.Status = PaintQueueStatus.Repeat;
        hanger.Tasks.ForEach(t => t.Status = TaskStatus.RepeatedPainting);
    });

    public Result MarkFaulty(int id) => ChangeHanger(id, hanger =>
    {
        _queue.Remove(hanger);
        hanger.Tasks.ForEach(t => t.Status = TaskStatus.ProcessError);
    });

    /// <summary>Closes the current queue (no id); the stand-in keeps that one alone, so a named queue is not found.</summary>
    public Result CloseQueue(Guid? queueId)
    {
        lock (_lock)
        {
            if (queueId is not null)
                return Fail("Nie znaleziono kolejki.");
            if (_queue.Count == 0)
                return Fail("Kolejka jest pusta.");
            _queue.ForEach(h => h.Tasks.ForEach(t => t.Status = TaskStatus.WaitingForColor));
            _queue.Clear();
        }
        QueueChanged?.Invoke();
        return Ok();
    }

    private Result ChangeHanger(int id, Action<Hanger> change)
    {
        lock (_lock)
        {
            var hanger = _queue.FirstOrDefault(h => h.Id == id);
            if (hanger is null)
                return Fail("Nie znaleziono zawieszki w kolejce.");
            change(hanger);
        }
        QueueChanged?.Invoke();
        return Ok();
    }

    #endregion

    #region Helpers

    private IEnumerable<TaskItem> Filter(GetTasksRequest r)
    {
        var units = FindUnit(r.StorageUnitGuid) is { } unit ? SelfAndDescendants(unit).Select(u => u.Id).ToHashSet() : null;
        var machine = seed.Machines.FirstOrDefault(m => string.Equals(m.Guid, r.MachineGuid, StringComparison.OrdinalIgnoreCase));
        var group = seed.Groups.FirstOrDefault(g => g.Guid == r.GroupGuid || g.Guid == r.TaskGuid);
        return seed.Tasks.Where(t =>
            (r.WorkerId is null || t.Workers.Any(w => w.WorkerId == r.WorkerId))
            && (r.StatusEnum is null || (r.StatusEnum == TaskStatus.InProgress ? !NotActive.Contains(t.Status) : t.Status == r.StatusEnum))
            && (string.IsNullOrEmpty(r.MachineGuid) || t.MachineId == machine?.Id)
            && (units is null && string.IsNullOrEmpty(r.StorageUnitGuid) || t.StorageUnitId is int id && units?.Contains(id) == true)
            && (r.StorageUnitId is null || t.StorageUnitId == r.StorageUnitId)
            && (string.IsNullOrEmpty(r.TaskGuid) || t.Guid == r.TaskGuid || group is not null && t.GroupId == group.Id)
            && (string.IsNullOrEmpty(r.GroupGuid) || t.GroupId == group?.Id)
            && (r.GroupId is null || t.GroupId == r.GroupId)
            && (r.ProductionLineId is null || t.ProductionLineId == r.ProductionLineId)
            && (r.ProtocolId is null || t.ProtocolId == r.ProtocolId)
            && (r.AdditionalTasks is null || t.Extra == r.AdditionalTasks)
            && (!r.ShowGroupedOnly || t.GroupId is not null)
            && Contains(t.Drawing, r.DrawingIdentifier) && Contains(t.Job, r.JobNumber) && Contains(t.Color, r.ColorIdentifier)
            && (string.IsNullOrEmpty(r.SearchText) || new[] { t.Topic, t.Description, t.Job, t.Drawing }.Any(v => Contains(v, r.SearchText) && v is not null)))
            .OrderBy(t => t.CreatedAt).ThenBy(t => t.Id);
    }

    private static bool Contains(string? value, string? part) =>
        string.IsNullOrEmpty(part) || value?.Contains(part, StringComparison.OrdinalIgnoreCase) == true;

    /// <summary>The scanned task alone, or as many of its group's tasks passing the filter as asked (all when no count).</summary>
    private List<TaskItem> Targets(string? taskGuid, bool wholeGroup, int? groupId, GetTasksRequest? filter, int? count)
    {
        if (!wholeGroup)
            return FindTask(taskGuid) is { } task ? [task] : [];
        var request = filter is null ? new GetTasksRequest { StatusEnum = TaskStatus.InProgress } : Copy(filter);
        request.GroupId = groupId ?? GroupOf(FindTask(taskGuid))?.Id;
        request.TaskGuid = null;
        if (request.GroupId is null)
            return [];
        var tasks = Filter(request).Where(t => t.Status != TaskStatus.Completed).ToList();
        return [.. tasks.Take(count ?? tasks.Count)];
    }

    private void SetStatus(TaskItem task, TaskStatus status, User sender)
    {
        task.Status = status;
        if (status == TaskStatus.Completed)
        {
            task.EndedAt = DateTime.Now;
            task.Workers.ForEach(w => w.WorkState = WorkState.Completed);
        }
        Notify(task, sender, $"{sender.FullName} zmienił status zadania {task.Topic} na: {StatusNames[status]}");
    }

    private static TaskWorker AddWorker(TaskItem task, int workerId)
    {
        var worker = task.Workers.FirstOrDefault(w => w.WorkerId == workerId);
        if (worker is null)
            task.Workers.Add(worker = new TaskWorker { WorkerId = workerId, WorkState = WorkState.NotStarted });
        return worker;
    }

    /// <summary>Tells the task's other workers that the sender changed it.</summary>
    private void Notify(TaskItem task, User sender, string message)
    {
        var recipients = task.Workers.Select(w => w.WorkerId).Where(id => id != sender.WorkerId).ToList();
        if (recipients.Count > 0)
        {
            TaskChanged?.Invoke(new TaskChangedMessage
            {
                Message = message, Recipients = recipients, TaskId = task.Id, Timestamp = DateTime.Now, UserName = sender.Name,
                Type = task.Status == TaskStatus.Completed ? NotificationTypeEnum.TaskCompleted : NotificationTypeEnum.TaskUpdated
            });
        }
    }

    private TaskItem? FindTask(string? guid) => seed.Tasks.FirstOrDefault(t => string.Equals(t.Guid, guid, StringComparison.OrdinalIgnoreCase));

    private Unit? FindUnit(string? guid) => seed.StorageUnits.FirstOrDefault(u => string.Equals(u.Guid, guid, StringComparison.OrdinalIgnoreCase));

    private Group? GroupOf(TaskItem? task) => seed.Groups.FirstOrDefault(g => g.Id == task?.GroupId);

    private List<Unit> SelfAndDescendants(Unit unit) =>
        [unit, .. seed.StorageUnits.Where(u => u.ParentId == unit.Id).SelectMany(SelfAndDescendants)];

    private static GetTasksRequest Copy(GetTasksRequest request) => (GetTasksRequest)typeof(GetTasksRequest)
        .GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(request, null)!;

    private StorageUnitDto ToDto(Unit unit, List<TaskItem>? counted) => new()
    {
        Id = unit.Id, Guid = unit.Guid, Name = unit.Name, DisplayName = unit.Name,
        Type = new StorageUnitTypeDto
        {
            Type = unit.Type,
            Name = unit.Type switch { StorageUnitType.Transport => "Transport", StorageUnitType.HoldingPlace => "Miejsce odkładcze", _ => "Opakowanie" },
            GuidPrefix = unit.Type switch { StorageUnitType.Transport => "trs-", StorageUnitType.HoldingPlace => "hold-", _ => "pack-" }
        },
        Tasks = [],
        TasksCount = counted?.Count(t => t.StorageUnitId == unit.Id),
        Children = counted is null ? [] : [.. seed.StorageUnits.Where(u => u.ParentId == unit.Id).Select(u => ToDto(u, counted))]
    };

    private ProductionTaskDto ToDto(TaskItem t)
    {
        var group = GroupOf(t);
        var groupTasks = group is null ? [] : seed.Tasks.Where(g => g.GroupId == group.Id).ToList();
        var author = seed.Users.FirstOrDefault(u => u.Id == t.AuthorId);
        return new ProductionTaskDto
        {
            Id = t.Id, Guid = t.Guid, Topic = t.Topic, Description = t.Description, TechnologyName = t.Technology,
            Priority = new TaskPriorityDto { Name = t.Priority },
            Status = new TaskStatusDto { Name = StatusNames[t.Status], Status = t.Status, IsCompleted = t.Status == TaskStatus.Completed, IsFailure = t.Status == TaskStatus.Failure },
            ProductionLineName = seed.ProductionLines.FirstOrDefault(l => l.Id == t.ProductionLineId)?.Name,
            MachineName = seed.Machines.FirstOrDefault(m => m.Id == t.MachineId)?.Name,
            DrawingIdentifier = t.Drawing, DrawingName = t.Drawing, ColorColor = t.Color, JobNumber = t.Job, JobName = t.Job,
            CreatedAt = t.CreatedAt, StartedAt = t.StartedAt, EndedAt = t.EndedAt,
            CreatedBy = author is null ? null : new UserBaseInfoDto { FirstName = author.FirstName, LastName = author.LastName },
            StorageUnitId = t.StorageUnitId, CurrentPlace = seed.StorageUnits.FirstOrDefault(u => u.Id == t.StorageUnitId)?.Name,
            GroupId = group?.Id, GroupIdentifier = group?.Identifier, GroupGuid = group?.Guid,
            TaskGroup = group is null ? null : new TaskGroupDto { Id = group.Id, Identifier = group.Identifier },
            CurrentGroupCount = group is null ? null : groupTasks.Count(g => g.Status != TaskStatus.Completed),
            TotalGroupCount = group is null ? null : groupTasks.Count,
            CompletedCount = group is null ? null : groupTasks.Count(g => g.Status == TaskStatus.Completed),
            Workers = [.. t.Workers.Select(w => new TaskWorkerDto
            {
                WorkerId = w.WorkerId, WorkState = w.WorkState,
                Worker = seed.Users.Where(u => u.WorkerId == w.WorkerId).Select(u => new WorkerDto { FirstName = u.FirstName, LastName = u.LastName }).FirstOrDefault()
            })]
        };
    }

    public static Result Ok() => new() { IsSuccess = true, ErrorMessage = null! };
    public static Result<T> Ok<T>(T value) => new() { IsSuccess = true, ErrorMessage = null!, Value = value };
    public static Result<T> Found<T>(T? value, string message) where T : class => value is null ? Fail<T>(message) : Ok(value);
    public static Result Fail(string message) => new() { IsSuccess = false, ErrorMessage = message };
    public static Result<T> Fail<T>(string message) => new() { IsSuccess = false, ErrorMessage = message };

    #endregion
}
