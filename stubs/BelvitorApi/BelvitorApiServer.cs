// Stand-in for the belviTor API server: every endpoint the app's HTTP services call (JSON wrapped in
// Result / Result<T>, bearer token from the card login), its three SignalR hubs and a Zebra printer.
using System.Text.Json;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using Microsoft.AspNetCore.SignalR;

namespace BelvitorApi;

public class TaskHub : Hub;

public class ProtocolHub : Hub;

public class PaintshopHub(Store store, ILogger<PaintshopHub> logger) : Hub
{
    public override async Task OnConnectedAsync()
    {
        await Clients.Caller.SendAsync(Constants.PaintshopHub.QueueChangedName, store.GetQueue());
        await base.OnConnectedAsync();
    }

    public void TaskScanned(string taskGuid) => logger.LogInformation("Task scanned at the paint shop: {TaskGuid}", taskGuid);
}

public static class BelvitorApiServer
{
    /// <summary>
    /// Builds the server. Settings: Seed (the JSON file), Printer:Port and Printer:Status
    /// (Ready, Paused, HeadOpen or PaperOut); --urls sets the address.
    /// </summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var seedPath = builder.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), JsonSerializerOptions.Web)!;
        builder.Services.AddSingleton(new Store(seed));
        builder.Services.AddSingleton<PrinterStandIn>();
        builder.Services.AddHostedService(sp => sp.GetRequiredService<PrinterStandIn>());
        builder.Services.AddSignalR();

        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();
        var tasksHub = app.Services.GetRequiredService<IHubContext<TaskHub>>();
        var protocolHub = app.Services.GetRequiredService<IHubContext<ProtocolHub>>();
        var paintshopHub = app.Services.GetRequiredService<IHubContext<PaintshopHub>>();
        store.TaskChanged += message => tasksHub.Clients.All.SendAsync("TaskChanged", JsonSerializer.Serialize(message));
        store.ProtocolChanged += message => protocolHub.Clients.All.SendAsync("ProtocolChanged", message);
        store.QueueChanged += () => paintshopHub.Clients.All.SendAsync(Constants.PaintshopHub.QueueChangedName, store.GetQueue());

        app.MapHub<TaskHub>("/hubs/tasks");
        app.MapHub<ProtocolHub>("/hubs/protocols");
        app.MapHub<PaintshopHub>("/hubs/paintshop");

        app.MapPost("/v1/login/card", (CardLoginRequest request) => store.Login(request));

        var api = app.MapGroup("/v1").AddEndpointFilter(async (context, next) =>
        {
            var header = context.HttpContext.Request.Headers.Authorization.ToString();
            var user = header.StartsWith("Bearer ") ? store.UserOf(header["Bearer ".Length..]) : null;
            if (user is null)
                return Results.Unauthorized();
            context.HttpContext.Items[nameof(User)] = user;
            return await next(context);
        });
        static User Sender(HttpContext context) => (User)context.Items[nameof(User)]!;
        static GetTasksRequest Query(HttpContext context) =>
            Store.ParseTasksRequest(context.Request.Query.Select(q => KeyValuePair.Create(q.Key, q.Value.ToString())));

        api.MapGet("/tasks", (HttpContext c) => Store.Ok(store.GetTasks(Query(c))));
        api.MapGet("/tasks/groups", (HttpContext c) => Store.Ok(store.GetGroups(Query(c))));
        api.MapGet("/tasks/groups/details", (string guid) =>
            Store.Found(store.GetGroupDetails(guid), "Zadanie nie należy do żadnej grupy."));
        api.MapGet("/tasks/details", (string guid) => Store.Ok(store.GetTaskDetails(guid)));
        api.MapGet("/tasks/history", (string guid) => Store.Ok(store.GetHistory(guid)));
        api.MapGet("/tasks/extra/types", () => Store.Ok(store.GetExtraTaskTypes()));
        api.MapPost("/tasks/extra", (CreateExtraTaskRequest r, HttpContext c) => store.CreateExtraTask(r, Sender(c)));
        api.MapPost("/tasks/assign-to-machine", (AssignTaskToMachineRequest r, HttpContext c) => store.AssignToMachine(r, Sender(c)));
        api.MapPost("/tasks/assign-to-storage-unit", (AssignTaskToStorageUnitRequest r, HttpContext c) => store.AssignToStorageUnit(r, Sender(c)));
        api.MapPost("/tasks/unload-from-storage-unit", (GetByGuidRequest r, HttpContext c) => store.UnloadTask(r.Guid, Sender(c)));
        api.MapPost("/tasks/change-status", (ChangeTaskStatusRequest r, HttpContext c) => store.ChangeStatus(r, Sender(c)));
        api.MapPost("/tasks/change-group-status", (ChangeGroupStatusRequest r, HttpContext c) => store.ChangeGroupStatus(r, Sender(c)));
        api.MapPost("/tasks/change-worker-status", (ChangeWorkerStatusRequest r, HttpContext c) => store.ChangeWorkerStatus(r, Sender(c)));

        api.MapGet("/machines", (string guid) =>
            Store.Found(store.GetMachine(guid), "Nie znaleziono maszyny."));
        api.MapGet("/indexes", (string guid) =>
            Store.Found(store.GetIndex(guid), "Nie znaleziono indeksu."));
        api.MapGet("/productionlines", () => Store.Ok(store.GetProductionLines()));

        api.MapGet("/protocols", (ProtocolStatus status) => Store.Ok(store.GetProtocols(status)));
        api.MapPost("/protocols/complete-picking", (CompleteProtocolPickingRequest r, HttpContext c) => store.CompletePicking(r, Sender(c)));

        api.MapGet("/storageunits", (string guid) =>
            Store.Found(store.GetStorageUnit(guid), "Nie znaleziono jednostki składowania."));
        api.MapGet("/storageunits/tasks", (HttpContext c) =>
            Store.Found(store.GetStorageUnitWithTasks(Query(c)), "Nie znaleziono jednostki składowania."));
        api.MapPost("/storageunits/change-location", (ChangeStorageUnitLocationRequest r) => store.ChangeLocation(r));
        api.MapPost("/storageunits/shift", (ShiftStorageUnitContentRequest r) => store.Shift(r));
        api.MapPost("/storageunits/unload", (GetByGuidRequest r) => store.Unload(r.Guid));

        api.MapGet("/printing/label", (string code) =>
            Store.Found(store.GetLabel(code), "Nie znaleziono etykiety."));

        api.MapPost("/paint/add-to-hanger", (AddToHangerRequest r, HttpContext c) => store.AddToHanger(r, Sender(c)));
        api.MapPost("/paint/finish-hanger", (FinishHangerRequest r) => store.FinishHanger(r.PaintObjectId));
        api.MapPost("/paint/repeat", (RepeatHangingRequest r) => store.RepeatHanging(r.PaintObjectId));
        api.MapPost("/paint/mark-faulty", (MarkFaultyHangerRequest r) => store.MarkFaulty(r.PaintObjectId));
        api.MapPost("/paint/close-queue", (CloseQueueRequest r) => store.CloseQueue(r.QueueId));

        return app;
    }
}
