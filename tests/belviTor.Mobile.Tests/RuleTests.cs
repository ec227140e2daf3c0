/*
 * Each test starts its own TestApp, a test API with freshly seeded data on a free port plus the
 * app's services in a bUnit context, and disposes it through await using, so no test sees
 * another's changes. Tests drive the app the way the device would, with badges and scans sent
 * through its NFC and scanner services, or they call its services directly. They read outcomes
 * from rendered markup, the navigation URI or the API's Store. A second worker's changes are made
 * straight on the Store so that they reach the app over the hubs, and checks on asynchronous UI go
 * through WaitFor, which retries for up to 10 seconds.
 */
using belviTor.Mobile.Features.Common.Http.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Platforms.Android;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Constants.Enums;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.Index.Services;
using belviTor.Mobile.Shared.Features.Printing;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Tests;

/// <summary>The rules, branches and error paths the workflows rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// ScanAsync lowercases every code before the scanner gets it, so MACH-1 arrives as mach-1 and
    /// RYS 1/A as rys 1/a, which the last route carries percent-encoded (space as %20, slash as
    /// %2F). task-1 and task-4 share a prefix but are expected on different pages, and a code with
    /// no known prefix is expected to open product details.
    /// </summary>
    [Theory]
    [InlineData("task-1", "/production-tasks/1/task-1")]
    [InlineData("task-4", "/grouped-tasks/1/task-4")]
    [InlineData("MACH-1", "/production-tasks/0/mach-1")]
    [InlineData("trs-1", "/storage-units/trs-1")]
    [InlineData("hold-1", "/storage-units/hold-1")]
    [InlineData("pack-1", "/storage-units/pack-1")]
    [InlineData("RYS 1/A", "/product-details/rys%201%2Fa")]
    public async Task Main_panel_routes_a_scan_by_its_prefix(string code, string route)
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        await app.ScanAsync(code);
        // The navigation URI is absolute, so only its end is compared.
        app.WaitFor(() => Assert.EndsWith(route, app.Navigation.Uri));
    }

    [Fact]
    public async Task Task_list_shows_the_hubs_toast_when_another_worker_changes_a_shared_task()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync(TestApp.Anna);
        app.Navigate("/production-tasks/1");
        app.WaitFor(() => Assert.Contains("Cięcie profilu 40x40", app.App.Markup));
        // Without this wait the Store change could be pushed before the task list listens on the
        // hub, and the toast would never come.
        app.WaitForHubListener<IWebSocketService>(nameof(IWebSocketService.TaskChanged));

        // Jan's token is taken from the Store directly, so the change is made in another worker's
        // name while the app is signed in as Anna.
        var jan = app.Store.UserOf(app.Store.Login(new CardLoginRequest { CardNumber = TestApp.Jan, DeviceIdentifier = "-", DeviceName = "-" }).Value!.AccessToken!)!;
        app.Store.ChangeStatus(new ChangeTaskStatusRequest { TaskGuids = ["task-1"], NewStatus = TaskStatus.Completed }, jan);

        app.WaitFor(() => Assert.Contains("Jan Kowalski zmienił status zadania Cięcie profilu 40x40", app.App.Find(".toast-message").TextContent));
    }

    [Fact]
    public async Task Picking_shows_a_dialog_when_another_worker_finishes_the_protocol()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync(TestApp.Anna);
        app.Navigate("/protocol-tasks/1");
        // The label reads scanned over total tasks of protocol 1; it is checked first so that the
        // later 0/0 shows the list was emptied by the other worker's completion.
        app.WaitFor(() => Assert.Equal("0/3", app.App.Find(".bottom-panel__labels").TextContent.Trim()));
        app.WaitForHubListener<IWebSocketProtocolHubService>(nameof(IWebSocketProtocolHubService.ProtocolChanged));

        var jan = app.Store.UserOf(app.Store.Login(new CardLoginRequest { CardNumber = TestApp.Jan, DeviceIdentifier = "-", DeviceName = "-" }).Value!.AccessToken!)!;
        // Tasks 13 to 15 are the three counted in the 0/3 above.
        app.Store.CompletePicking(new CompleteProtocolPickingRequest { ProtocolId = 1, TaskIds = [13, 14, 15] }, jan);

        app.WaitFor(() => Assert.Contains("Użytkownik Jan Kowalski zakończył kompletację tego protokołu", app.App.Markup));
        app.WaitFor(() => Assert.Equal("0/0", app.App.Find(".bottom-panel__labels").TextContent.Trim()));
    }

    /// <summary>
    /// Trace: scan a reaches only dialog, the one left unmuted. closed unsubscribes while muted and
    /// does not come back with UnmuteAll, and dialog then unsubscribes, so scan b reaches page
    /// alone. page, skipped for a, shows that muting does not unsubscribe.
    /// </summary>
    [Fact]
    public void Scanner_reaches_only_the_unmuted_subscriber_until_all_are_unmuted()
    {
        var scanner = new DWScannerService();
        var received = new List<string>();
        scanner.Subscribe("page", EventCallback.Factory.Create<ScannerObject>(this, s => received.Add("page:" + s.Data)));
        scanner.Subscribe("closed", EventCallback.Factory.Create<ScannerObject>(this, s => received.Add("closed:" + s.Data)));
        scanner.Subscribe("dialog", EventCallback.Factory.Create<ScannerObject>(this, s => received.Add("dialog:" + s.Data)));

        scanner.MuteAllExcept("dialog");
        scanner.OnNewScan(new ScannerObject("QR", "a"));
        scanner.Unsubscribe("closed");
        scanner.UnmuteAll();
        scanner.Unsubscribe("dialog");
        scanner.OnNewScan(new ScannerObject("QR", "b"));

        Assert.Equal(["dialog:a", "page:b"], received);
    }

    [Fact]
    public async Task Group_take_dialog_refuses_a_quantity_below_one_and_returns_the_one_given()
    {
        await using var app = await TestApp.StartAsync();
        var dialog = app.Context.Render<GroupTakeDialog>();
        // ShowDialogAsync is started on the renderer's dispatcher, and its task stays pending
        // until the dialog is confirmed, which the checks below rely on.
        Task<GroupTakeDialog.GroupTakeResult?> result = null!;
        await dialog.InvokeAsync(() => { result = dialog.Instance.ShowDialogAsync(new GroupTasksDto { GroupIdentifier = "G", CurrentTasksCount = 3 }); });

        // With the checkbox cleared the number field sets the quantity, and the result's first
        // value comes back false.
        dialog.Find("input[type=checkbox]").Change(false);
        dialog.Find("input[type=number]").Change("0");
        dialog.Find("button.btn-primary").Click();
        // Zero is refused with a message and the pending task is left unfinished, so the dialog
        // stays open for a new value.
        Assert.Contains("Podaj ilość większą od zera", dialog.Markup);
        Assert.False(result.IsCompleted);

        dialog.Find("input[type=number]").Change("2");
        dialog.Find("button.btn-primary").Click();
        // Two is accepted: the task completes with that quantity and the dialog then renders
        // nothing.
        Assert.Equal(new GroupTakeDialog.GroupTakeResult(false, 2), await result);
        Assert.Empty(dialog.Markup);
    }

    /// <summary>
    /// app.Printer listens on its own port inside the test API and answers the host status query
    /// according to Status; each state is expected to map to one status value of the app.
    /// </summary>
    [Theory]
    [InlineData("Ready", ZebraPrinterStatus.ReadyToPrint)]
    [InlineData("Paused", ZebraPrinterStatus.Paused)]
    [InlineData("HeadOpen", ZebraPrinterStatus.HeadOpen)]
    [InlineData("PaperOut", ZebraPrinterStatus.PaperOut)]
    public async Task Printer_status_is_read_from_the_printers_host_status(string printerState, ZebraPrinterStatus expected)
    {
        await using var app = await TestApp.StartAsync();
        app.Printer.Status = printerState;
        var printService = app.Context.Services.GetRequiredService<IPrintService>();
        printService.SetCurrentPrinter("127.0.0.1", app.Printer.Port);

        Assert.Equal(expected, await printService.GetPrinterStatusAsync());
    }

    [Fact]
    public async Task Printing_without_a_reachable_printer_reports_a_connection_error()
    {
        await using var app = await TestApp.StartAsync();
        var printService = app.Context.Services.GetRequiredService<IPrintService>();
        // The test counts on nothing listening on port 1 of the loopback address, so both the
        // status query and printing fail to connect, and the service reports this as result
        // values, not exceptions.
        printService.SetCurrentPrinter("127.0.0.1", 1);

        Assert.Equal(ZebraPrinterStatus.ConnectionError, await printService.GetPrinterStatusAsync());
        Assert.Equal(ZebraPrintResultStatus.CommunicationError, await printService.PrintDefaultZplAsync("task-1"));
    }

    [Fact]
    public async Task Http_services_turn_refusals_and_server_errors_into_the_apps_messages()
    {
        await using var app = await TestApp.StartAsync();
        var tasks = app.Context.Services.GetRequiredService<ITaskHttpService>();

        // Before sign-in the request carries no token, so the API refuses it and the app shows its
        // sign-in-again message.
        var unauthorized = await tasks.GetTaskDetailsAsync(new GetByGuidRequest("task-1"));
        Assert.Equal("Brak uprawnień. Zaloguj się ponownie.", unauthorized.ErrorMessage);

        await app.SignInAsync();
        // A null TaskGuids list makes the API fail, and the service reports only the generic
        // communication message with IsSuccess false.
        var serverError = await tasks.ChangeStatusAsync(new ChangeTaskStatusRequest { TaskGuids = null!, NewStatus = TaskStatus.Completed });
        Assert.False(serverError.IsSuccess);
        Assert.Equal("Wystąpił błąd podczas komunikacji z serwerem.", serverError.ErrorMessage);

        // The API refuses idx-0, and the refusal is expected to come back as the not-found
        // message.
        var refused = await app.Context.Services.GetRequiredService<IIndexHttpService>().GetIndexAsync(new GetByGuidRequest("idx-0"));
        Assert.Equal("Nie znaleziono indeksu.", refused.ErrorMessage);
    }

    [Fact]
    public async Task Login_without_a_server_shows_the_generic_message()
    {
        // Only the HTTP services go to the unreachable address; TestApp still points the hubs at
        // the running test API.
        await using var app = await TestApp.StartAsync(baseUrl: "http://127.0.0.1:1");
        app.Open();
        await app.BadgeAsync(TestApp.Jan);

        app.WaitFor(() => Assert.Contains("Wystąpił błąd podczas komunikacji z serwerem.", app.App.Find(".errosMessage").TextContent));
        // A failed sign-in leaves the app off the main panel.
        Assert.DoesNotContain("main-panel", app.Navigation.Uri);
    }

    [Fact]
    public async Task Texts_are_found_both_by_their_Polish_value_and_by_their_name()
    {
        await using var app = await TestApp.StartAsync();
        var loc = app.Context.Services.GetRequiredService<IStringLocalizer<CommonRes>>();

        // Indexing by the property's value and by its name is expected to give the same Polish
        // text, with {0} left unformatted because no arguments are passed.
        Assert.Equal("Witaj, {0}", loc[CommonRes.Welcome_WithName]);
        Assert.Equal("Witaj, {0}", loc[nameof(CommonRes.Welcome_WithName)]);
        // The lookup by name works for another resource class as well.
        Assert.Equal("Nie znaleziono detalu", app.Context.Services.GetRequiredService<IStringLocalizer<ProductRes>>()[nameof(ProductRes.Error_ProductNotFound)]);
    }
}
