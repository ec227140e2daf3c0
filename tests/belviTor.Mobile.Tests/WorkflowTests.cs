/*
 * Each test walks one screen of the app as a worker would, on its own TestApp with freshly seeded
 * API data, signing in by badge and moving by navigation, scans and clicks. Where it matters,
 * outcomes are checked both in the rendered markup and in the API's Store, so a change the page
 * shows is also known to have reached the server. Yes/no confirmations are answered with the
 * text-based Click helper, usually wrapped in WaitFor so the click is retried until the dialog
 * shows its button.
 */
using AngleSharp.Dom;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.Printing;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Tests;

/// <summary>One test for each of the app's workflows, as a worker goes through it, against the API stand-in.</summary>
public class WorkflowTests
{
    /// <summary>
    /// Finding and clicking run in one call on the renderer's dispatcher, so no render comes
    /// between them. The first button or link whose text contains the given text wins, in document
    /// order, and while none exists First throws, which WaitFor turns into a retry.
    /// </summary>
    private static void Click(TestApp app, string text) =>
        app.App.InvokeAsync(() => app.App.FindAll("button, a").First(e => e.TextContent.Contains(text)).Click()).GetAwaiter().GetResult();

    /// <summary>
    /// The status comes from the API's Store, not the page, and a task the Store does not know ends
    /// in a null dereference.
    /// </summary>
    private static TaskStatus StatusOf(TestApp app, string guid) => app.Store.GetTaskDetails(guid)!.Status!.Status;

    [Fact]
    public async Task Main_panel_shows_the_paint_shop_tile_only_with_its_permission()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync(TestApp.Anna);
        // Anna's panel has the extra-tasks tile but not the paint shop; after logging out and
        // badging Jan on the same rendered app the paint shop tile appears, which ties the tile to
        // the signed-in worker.
        app.WaitFor(() => Assert.Contains("Zadania dodatkowe", app.App.Markup));
        Assert.DoesNotContain("Malarnia", app.App.Markup);

        app.Navigate("/logout");
        app.WaitFor(() => Assert.Contains("Przyłóż kartę", app.App.Markup));
        await app.BadgeAsync(TestApp.Jan);
        app.WaitFor(() => Assert.Contains("Malarnia", app.App.Markup));
    }

    [Fact]
    public async Task Task_list_filters_by_search_and_completes_a_task_from_its_row()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/production-tasks/1");
        app.WaitFor(() => Assert.Contains("Cięcie profilu 40x40", app.App.Markup));

        // After searching for blachy only task-2's row is expected, so the complete button clicked
        // below belongs to task-2.
        app.App.Find(".search-box input").Change("blachy");
        app.Click(".search-box button.search");
        app.WaitFor(() => Assert.DoesNotContain("Cięcie profilu 40x40", app.App.Markup));
        Assert.Contains("Cięcie blachy 2 mm", app.App.Markup);

        app.Click(".taskList__item button.complete-button");
        // The completion is checked in the Store first and only then by the row leaving the page.
        app.WaitFor(() => Assert.Equal(TaskStatus.Completed, StatusOf(app, "task-2")));
        app.WaitFor(() => Assert.DoesNotContain("Cięcie blachy 2 mm", app.App.Markup));

        app.Navigate("/main-panel");
        // Waiting for the list page to drop its hub handler shows it has been left, so the scan
        // below is handled by the main panel.
        app.WaitFor(() => Assert.Null(app.HubField<IWebSocketService>(nameof(IWebSocketService.TaskChanged))));
        // bUnit in loose mode records each call of this script, which the list makes once a load
        // ends; counting the calls before the scan lets the check below wait for the new load
        // instead of passing on the old page's rows.
        int Restored() => app.Context.JSInterop.Invocations.Count(i => i.Identifier == "scrollHelper.restoreScrollPosition");
        var restored = Restored();
        await app.ScanAsync("task-1");
        app.WaitFor(() => Assert.EndsWith("/production-tasks/1/task-1", app.Navigation.Uri));
        app.WaitFor(() => Assert.Equal(restored + 1, Restored())); // the page's first load is done
        // A scanned task code opens the list holding that task alone.
        app.WaitFor(() => Assert.Contains("Cięcie profilu 40x40", Assert.Single(app.App.FindAll(".taskList__item")).TextContent));
    }

    [Fact]
    public async Task Machine_tasks_assign_a_scanned_task_and_ask_about_the_group_of_a_grouped_one()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/production-tasks/0/mach-1");
        app.WaitFor(() => Assert.Contains("Piła taśmowa", app.App.Markup));

        // Scanning task-1 on the machine page asks for confirmation, and Tak assigns it to this
        // machine, which the Store shows as its MachineName.
        await app.ScanAsync("task-1");
        app.WaitFor(() => Click(app, "Tak"));
        app.WaitFor(() => Assert.Equal("Piła taśmowa", app.Store.GetTaskDetails("task-1")!.MachineName));
        app.WaitFor(() => Assert.Contains("Cięcie profilu 40x40", app.App.Markup));

        // task-5 belongs to group GR-2026-001, so confirming it opens a dialog headed by that
        // group.
        await app.ScanAsync("task-5");
        app.WaitFor(() => Click(app, "Tak"));
        app.WaitFor(() => Assert.Equal("GR-2026-001", app.App.Find(".dialog .groupHeader").TextContent));
    }

    [Fact]
    public async Task Grouped_tasks_complete_part_of_a_group()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/grouped-tasks");
        // The group starts with three tasks to do, task-4 to task-6.
        app.WaitFor(() => Assert.Contains("Do wykonania: 3", app.App.Markup));

        app.Click("button.complete-all");
        // The take dialog needs a moment to open, so clearing its checkbox is retried; with it
        // cleared, the quantity of 2 typed next applies.
        app.WaitFor(() => app.App.Find(".dialog input[type=checkbox]").Change(false));
        app.App.Find(".dialog input[type=number]").Change("2");
        app.Click(".dialog button.btn-primary");

        app.WaitFor(() => Assert.Contains("Do wykonania: 1", app.App.Markup));
        // Two of the three tasks are completed in the Store; which two is left open.
        Assert.Equal(2, new[] { "task-4", "task-5", "task-6" }.Count(t => StatusOf(app, t) == TaskStatus.Completed));

        // With the API stopped, the reload is expected to end in the generic communication error.
        await app.StopApiAsync();
        app.Click("button.reload");
        app.WaitFor(() => Assert.Contains("Wystąpił błąd podczas komunikacji z serwerem.", app.App.Markup));
    }

    [Fact]
    public async Task Paint_shop_hangs_a_scanned_task_and_works_the_queue_from_the_hub()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/paintshop");
        app.WaitFor(() => Assert.Contains("GR-2026-002 RAL 9005", app.App.Markup));

        // Scanning task-12 asks whether to hang it, naming its drawing, order and colour, and
        // confirming counts it as one pending hang on the submit button.
        await app.ScanAsync("task-12");
        app.WaitFor(() => Assert.Contains("Czy zawiesić detal RYS-201, zlecenie Z/2026/201, kolor RAL 3020?", app.App.Markup));
        Click(app, "Tak");
        app.WaitFor(() => Assert.Contains("Zatwierdź zawieszenie (1)", app.App.Markup));
        // Submitting the pending hang and confirming puts the task in the paint queue, where the
        // Store gives it Painting.
        app.Click("button.button-pack");
        app.WaitFor(() => Click(app, "Tak"));

        app.WaitFor(() => Assert.Contains("RYS-201", app.App.Find(".paintQueue").TextContent));
        Assert.Equal(TaskStatus.Painting, StatusOf(app, "task-12"));
        // Repeat moves the task to RepeatedPainting, and finish completes it and removes it from
        // the queue.
        app.Click(".paintQueue button.repeat-button");
        app.WaitFor(() => Assert.Equal(TaskStatus.RepeatedPainting, StatusOf(app, "task-12")));
        app.Click(".paintQueue button.finish-button");
        app.WaitFor(() => Assert.Equal(TaskStatus.Completed, StatusOf(app, "task-12")));
        app.WaitFor(() => Assert.Empty(app.App.FindAll(".paintQueue__item")));

        // Selecting the whole group and hanging it gives one queue item, and closing the queue
        // empties both the page and the Store.
        app.App.Find("input[id^='group-select-GR-2026-002']").Change(true);
        app.Click("button.button-pack");
        app.WaitFor(() => Click(app, "Tak"));
        app.WaitFor(() => Assert.Single(app.App.FindAll(".paintQueue__item")));
        Click(app, "Zamknij kolejkę");
        app.WaitFor(() => Click(app, "Tak"));
        app.WaitFor(() => Assert.Empty(app.App.FindAll(".paintQueue__item")));
        Assert.Empty(app.Store.GetQueue().Queue);
    }

    [Fact]
    public async Task Storage_units_show_a_hierarchy_take_units_and_tasks_and_unload_and_shift()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/storage-units");
        // The dropdown's options, Spawanie among them, have loaded before the scan.
        app.WaitFor(() => Assert.Contains("Spawanie", app.App.Find(".dropdownPanel select").TextContent));
        await app.ScanAsync("hold-1");
        app.WaitFor(() => Assert.Contains("Skrzynia 1", app.App.Markup));
        // Loads the tasks of the second listed unit.
        app.App.FindAll("button.load-tasks-button")[1].Click();
        app.WaitFor(() => Assert.Contains("Wiercenie otworów", app.App.Markup));
        // Changes go through InvokeAsync so they run on the renderer's dispatcher.
        await app.App.InvokeAsync(() => app.App.Find("#item-2").Change(true));
        // With only item-2 selected no complete button is offered; selecting item-1 as well brings
        // exactly one.
        app.WaitFor(() => Assert.Empty(app.App.FindAll("button.complete-button")));
        await app.App.InvokeAsync(() => app.App.Find("#item-1").Change(true));
        app.WaitFor(() => Assert.Single(app.App.FindAll("button.complete-button")));

        await app.ScanAsync("pack-2");
        app.WaitFor(() => Assert.Contains("Skrzynia 2", app.App.Markup));
        // With pack-2 opened, scanning task-7 records Regał A1 as its place in the Store.
        await app.ScanAsync("task-7");
        app.WaitFor(() => Assert.Equal("Regał A1", app.Store.GetTaskDetails("task-7")!.CurrentPlace));
        // Badges count tasks per unit in page order; assigning through the dialog to pack-2 moves
        // one task from the second unit to the third, so 1 1 0 becomes 1 0 1.
        app.WaitFor(() => Assert.Equal(["1", "1", "0"], app.App.FindAll(".tasks-badge").Select(b => b.TextContent)));
        app.Click(".assign-button");
        app.App.Find(".dialog input[type=text]").Change("pack-2");
        app.Click(".dialog button.btn-primary");
        app.WaitFor(() => Assert.Equal(["1", "0", "1"], app.App.FindAll(".tasks-badge").Select(b => b.TextContent)));

        // Unloading, once confirmed, clears task-8's place in the Store.
        Click(app, "Rozładuj");
        app.WaitFor(() => Click(app, "Tak"));
        app.WaitFor(() => Assert.Null(app.Store.GetTaskDetails("task-8")!.CurrentPlace));

        // After choosing to move the contents, the scanned trs-2 is the target, and the Store then
        // lists pack-1 and pack-2 as its children.
        Click(app, "Przenieś zawartość");
        await app.ScanAsync("trs-2");
        app.WaitFor(() => Assert.Equal(["pack-1", "pack-2"], app.Store.GetStorageUnitWithTasks(new GetTasksRequest { StorageUnitGuid = "trs-2" })!.Children!.Select(c => c.Guid)));

        app.Navigate("/main-panel");
        // Leaving for the main panel is expected to drop the storage page's hub handler.
        app.WaitFor(() => Assert.Null(app.HubField<IWebSocketService>(nameof(IWebSocketService.TaskChanged))));
    }

    [Fact]
    public async Task Picking_submits_a_protocol_once_every_task_is_scanned()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/protocols");
        // The first protocol card is clicked as soon as the list has rendered one.
        app.WaitFor(() => app.App.Find(".protocol-card").Click());
        app.WaitFor(() => Assert.Equal("0/3", app.App.Find(".bottom-panel__labels").TextContent.Trim()));

        await app.ScanAsync("task-13");
        await app.ScanAsync("task-14");
        // After two scans the count is 2/3 and no submit button is offered; it appears only with
        // the third scan.
        app.WaitFor(() => Assert.Equal("2/3", app.App.Find(".bottom-panel__labels").TextContent.Trim()));
        Assert.Empty(app.App.FindAll(".bottom-panel__submit"));
        await app.ScanAsync("task-15");
        app.WaitFor(() => app.App.Find(".bottom-panel__submit").Click());

        // After the submit the app returns to the protocol list, and no protocol is left in
        // Accepted status in the Store.
        app.WaitFor(() => Assert.EndsWith("/protocols", app.Navigation.Uri));
        Assert.Empty(app.Store.GetProtocols(ProtocolStatus.Accepted));
    }

    [Fact]
    public async Task Product_details_show_a_scanned_task_or_say_it_was_not_found()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/product-details");
        // XYZ-1 reaches the page as xyz-1, a code the app does not find, so the page shows its
        // not-found text.
        await app.ScanAsync("XYZ-1");
        app.WaitFor(() => Assert.Contains("Nie znaleziono detalu", app.App.Markup));

        // task-1 shows its description, and this page offers no complete button.
        await app.ScanAsync("task-1");
        app.WaitFor(() => Assert.Contains("Profil stalowy, 12 szt.", app.App.Markup));
        Assert.Empty(app.App.FindAll("button.complete-button"));
    }

    [Fact]
    public async Task Task_details_open_from_a_row_show_history_and_print_its_QR()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        // The print service is pointed at the test printer before the page loads, so Drukuj QR has
        // a printer to reach.
        app.Context.Services.GetRequiredService<IPrintService>().SetCurrentPrinter("127.0.0.1", app.Printer.Port);
        app.Navigate("/production-tasks/1");
        // Clicking the first row opens task-1's details.
        app.WaitFor(() => app.App.Find(".taskList__item").Click());
        app.WaitFor(() => Assert.Contains("Technologia", app.App.Markup));
        Assert.EndsWith("/task-details/task-1", app.Navigation.Uri);

        app.Click("button.history-button");
        app.WaitFor(() => Assert.Contains("Brak historii przypisań zadania", app.App.Markup));

        Click(app, "Drukuj QR");
        // Exactly one label reaches the test printer, with task-1 as its QR field data.
        app.WaitFor(() => Assert.Contains("^FDQA,task-1^FS", Assert.Single(app.Printer.Labels)));
    }

    [Fact]
    public async Task Extra_tasks_create_a_task_of_the_chosen_type()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/extra-tasks");
        // The click sits inside the retried block, so a click made before the lookup has loaded is
        // repeated until the select holds four options.
        app.WaitFor(() =>
        {
            Click(app, "Utwórz zadanie dodatkowe");
            Assert.Equal(4, app.App.FindAll("#lookup-select option").Count);
        });
        // Choosing option value 2 and confirming creates a task that shows on the page and in the
        // Store among worker 1's additional tasks.
        app.App.Find("#lookup-select").Change("2");
        app.Click(".dialog button.btn-primary");

        app.WaitFor(() => Assert.Contains("Przezbrojenie maszyny", app.App.Markup));
        Assert.Contains(app.Store.GetTasks(new GetTasksRequest { AdditionalTasks = true, WorkerId = 1 }).Tasks, t => t.Topic == "Przezbrojenie maszyny");
    }

    [Fact]
    public async Task Printer_settings_save_the_printer_and_report_its_status()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        app.Navigate("/printer-settings");
        // The fields are filled once the page has rendered; the button stores the printer and
        // queries its status, which is ready here.
        app.WaitFor(() => app.App.Find("#printerIp").Change("127.0.0.1"));
        app.App.Find("#printerPort").Change(app.Printer.Port.ToString());
        app.Click(".printer-settings button");
        app.WaitFor(() => Assert.Contains("Drukarka gotowa do druku", app.App.Markup));

        // Pausing the test printer changes the reply to the next query, and the port is read back
        // from MAUI Preferences under PrinterPort, where 0 means not set.
        app.Printer.Status = "Paused";
        app.Click(".printer-settings button");
        app.WaitFor(() => Assert.Contains("Drukarka jest wstrzymana", app.App.Markup));
        Assert.Equal(app.Printer.Port, Microsoft.Maui.Storage.Preferences.Get("PrinterPort", 0));
    }

    [Fact]
    public async Task Sign_out_clears_the_states_and_returns_to_the_login_screen()
    {
        await using var app = await TestApp.StartAsync();
        await app.SignInAsync();
        // Loading the task list first gives its state a last request for the logout to clear.
        app.Navigate("/production-tasks/1");
        app.WaitFor(() => Assert.Contains("Cięcie profilu 40x40", app.App.Markup));

        app.Navigate("/main-panel");
        app.WaitFor(() => Assert.Contains("Witaj", app.App.Markup));
        app.Navigate("/logout");
        app.WaitFor(() => Assert.Contains("Przyłóż kartę do czytnika", app.App.Markup));
        // After logout the list state holds no last request and the authentication state has no
        // signed-in user.
        Assert.Null(app.Context.Services.GetRequiredService<belviTor.Mobile.Shared.Features.Common.StateManagement.TasksListStateService>().LastTasksRequest);
        var state = await app.Context.Services.GetRequiredService<Microsoft.AspNetCore.Components.Authorization.AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.False(state.User.Identity!.IsAuthenticated);
    }
}
