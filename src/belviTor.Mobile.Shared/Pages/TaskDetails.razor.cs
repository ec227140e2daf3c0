/*
 * Displays one production task, identified by the route GUID, and adds context menu entries for
 * printer settings and QR printing. OnInitialized sets the page title and registers the menu
 * items. After the first render the task is fetched behind the loader, and a re-render then shows
 * the details. Dispose clears the menu items again.
 */
using System.Diagnostics.CodeAnalysis;
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Constants.Enums;
using belviTor.Mobile.Shared.Features.Printing;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Shared.Pages;

[Authorize]
[Route("/task-details/{TaskGuid}")]
[Layout(typeof(MainLayout))]
[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
public sealed class TaskDetails : LayoutComponentBase, IDisposable
{
  [Parameter]
  public required string TaskGuid { get; set; }

  /// <summary>
  /// Stays null until a fetch succeeds; while null, no details are rendered and PrintQRAsync
  /// returns without printing.
  /// </summary>
  private ProductionTaskDto? _currentTask;

  /// <summary>
  /// Assigned by the reference capture in BuildRenderTree, so it is null until the first render has
  /// completed.
  /// </summary>
  private MainLoader? _mainLoader;

  [Inject]
  public required IStringLocalizer<CommonRes> LocCommon { get; set; }

  [Inject]
  public required ContextMenuBuilder ContextMenuBuilder { get; set; }

  [Inject]
  public required ITaskHttpService TaskHttpService { get; set; }

  [Inject]
  public required IToastService ToastService { get; set; }

  [Inject]
  public required IPrintService PrintService { get; set; }

  [Inject]
  public required NavigationManager NavigationManager { get; set; }

  [CascadingParameter]
  public required MainLayout MainLayout { get; set; }

  protected override void OnInitialized()
  {
    base.OnInitialized();
    MainLayout.SetPageTitle(LocCommon[CommonRes.TaskDetails], true);

    ContextMenuBuilder.AddMenuItem(
      "settings",
      LocCommon[CommonRes.PrinterSettingsTitle],
      () => NavigationManager.NavigateTo("printer-settings")
    );

    ContextMenuBuilder.AddMenuItem(
      "print",
      LocCommon[CommonRes.PrintQR],
      async () => await PrintQRAsync()
    );
  }

  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    // The fetch runs here rather than in OnInitialized because the loader reference exists only
    // after the first render.
    if (firstRender)
    {
      _mainLoader?.ShowLoader();
      Result<ProductionTaskDto> fetchResult = await TaskHttpService.GetTaskDetailsAsync(
        new GetByGuidRequest(TaskGuid)
      );

      if (fetchResult.IsSuccess)
        _currentTask = fetchResult.Value;
      else
        ToastService.ShowError(
          fetchResult.ErrorMessage ?? LocCommon[CommonRes.Error_GenericApiMessage]
        );

      _mainLoader?.HideLoader();
      // A component does not re-render by itself after OnAfterRenderAsync, so without this call
      // the loaded task would never appear.
      StateHasChanged();
    }
    await base.OnAfterRenderAsync(firstRender);
  }

  private async Task PrintQRAsync()
  {
    if (_currentTask is null)
      return;

    // The group GUID is printed when present; otherwise the task's own GUID is used.
    var printResult = await PrintService.PrintDefaultZplAsync(
      _currentTask.GroupGuid ?? _currentTask.Guid,
      _currentTask.DrawingIdentifier,
      _currentTask.ColorColor,
      _currentTask.JobNumber,
      _currentTask.CurrentGroupCount,
      _currentTask.ProductionLineName
    );

    // Every non-success status is shown as the same connection error.
    if (printResult != ZebraPrintResultStatus.Success)
      ToastService.ShowError(LocCommon[CommonRes.ConnectionError]);
  }

  /// <summary>
  /// The items added in OnInitialized would otherwise stay in the menu after leaving this page.
  /// </summary>
  public void Dispose()
  {
    // Clear menu items when the component is disposed
    ContextMenuBuilder.ClearMenuItems();
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<MainLoader>(0);
    builder.AddComponentReferenceCapture(1, loader => _mainLoader = (MainLoader)loader);
    builder.CloseComponent();

    if (_currentTask is not null)
    {
      // Sequence numbers 2 and 3 are emitted only once a task is loaded; 0 and 1 are emitted on
      // every render.
      builder.OpenComponent<ProductionTaskDetails>(2);
      builder.AddComponentParameter(3, "ProdTask", _currentTask);
      builder.CloseComponent();
    }
  }
}
