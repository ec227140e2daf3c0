/*
 * Shows a read-only production task, found either from a scanned barcode or from a GUID in the
 * route. OnInitialized subscribes to the scanner under the page's type name, and Dispose removes
 * that subscription and hides any open tooltip. The scan callback and the deep-link path in
 * OnInitializedAsync both call HandleBarcodeScanAsync. That method asks the task service for
 * details, replaces _currentTask and triggers a render. BuildRenderTree renders the task component
 * only while _currentTask is non-null.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Constants;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System.Security.Claims;

namespace belviTor.Mobile.Shared.Pages
{
	[Authorize]
	[Route("/product-details")]
	[Route("/product-details/{Guid}")]
	public sealed class ProductDetailsPage : ComponentBase, IDisposable
	{
		/// <summary>
		/// Replaced on every successful lookup, including with null when no task matched, which
		/// removes the task shown before.
		/// </summary>
		private ProductionTaskDto? _currentTask;
		private ClaimsPrincipal? _currentUser;
		private MainLoader? _mainLoader;

		[Inject]
		public required IStringLocalizer<CommonRes> LocCommon { get; set; }

		[Inject]
		public required IStringLocalizer<ProductRes> LocProduct { get; set; }

		[Parameter]
		public string? Guid { get; set; }

		[Inject]
		public required IDWScanner DWScanner { get; set; }

		[Inject]
		public required AuthenticationStateProvider AuthStateProvider { get; set; }

		[Inject]
		public required ITaskHttpService TaskHttpService { get; set; }

		[Inject]
		public required IToastService ToastService { get; set; }

		[CascadingParameter]
		public required MainLayout MainLayout { get; set; }

		protected override void OnInitialized()
		{
			base.OnInitialized();

			MainLayout.SetPageTitle("Zeskanuj detal", true);

			// This key must equal the one used in Dispose. Otherwise the subscription keeps
			// pointing at a disposed page.
			DWScanner.Subscribe(nameof(ProductDetailsPage), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));
		}

		protected override async Task OnInitializedAsync()
		{
			var authState = await AuthStateProvider.GetAuthenticationStateAsync();
			_currentUser = authState?.User;

			if (!string.IsNullOrEmpty(Guid)) // handle deep-linking
			{
				// The route segment can arrive URL-encoded, so it is unescaped before being used
				// as the lookup key.
				var decodedGuid = Uri.UnescapeDataString(Guid);
				await HandleBarcodeScanAsync(decodedGuid);
			}

			await base.OnInitializedAsync();
		}

		protected override void OnAfterRender(bool firstRender)
		{
			if (firstRender)
			{
				// Shown only on the first render, for five seconds, through the layout's tooltip
				// manager when one exists.
				MainLayout.TooltipManager?.ShowTutorialTooltip("Tooltip_Product_FirstLaunch", LocCommon[nameof(CommonRes.Tooltip_Product_FirstLaunch)], TimeSpan.FromSeconds(Tooltip.DEFAULT_TOOLTIP_DURATION));
			}

			base.OnAfterRender(firstRender);
		}

		public void Dispose()
		{
			DWScanner.Unsubscribe(nameof(ProductDetailsPage));
			MainLayout.TooltipManager?.Tooltip.HideTooltip();
		}

		// --- Zebra DataWedge Scan ---
		private async void OnZebraScan(ScannerObject scannerObject)
		{
			// Empty scan data produces an invalid-scan error and no lookup. The loader is shown
			// only on this path, and HandleBarcodeScanAsync hides it in every outcome.
			if (!string.IsNullOrEmpty(scannerObject.Data))
			{
				_mainLoader?.ShowLoader();
				await HandleBarcodeScanAsync(scannerObject.Data);
			}
			else
			{
				ToastService.ShowError(LocCommon[nameof(CommonRes.Msg_Error_InvalidScan)]);
			}
		}

		// Wspólna metoda do obsługi logiki zdarzenia skanowania
		private async Task HandleBarcodeScanAsync(string barcode)
		{
			// The scanned or deep-linked text goes into the request unchanged as its GUID.
			GetByGuidRequest request = new(barcode);

			var result = await TaskHttpService.GetTaskDetailsAsync(request);

			if (result.IsSuccess)
			{
				// A success with a null value means nothing matched. The warning is shown and
				// _currentTask is then set to null, clearing the view.
				if (result.Value is null)
				{
					ToastService.ShowWarning(LocProduct[nameof(ProductRes.Error_ProductNotFound)]);
				}

				_currentTask = result.Value;
			}
			else
			{
				// Uses the generic invalid-scan text when the service returns no message. On
				// failure _currentTask keeps its previous value.
				ToastService.ShowError(result.ErrorMessage ?? LocCommon[nameof(CommonRes.Msg_Error_InvalidScan)]);
			}

			// Renders first so the task component appears or disappears, then hides the loader
			// that the scan path showed.
			StateHasChanged();
			_mainLoader?.HideLoader();
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MainLoader>(0);
			builder.AddComponentReferenceCapture(1, component => _mainLoader = (MainLoader)component);
			builder.CloseComponent();

			if (_currentTask != null)
			{
				builder.OpenComponent<ProductionTaskDetails>(2);
				// ReadOnly is always true here, so this page only displays the task.
				builder.AddComponentParameter(3, "ReadOnly", true);
				builder.AddComponentParameter(4, "ProdTask", _currentTask);
				builder.CloseComponent();
			}
		}
	}
}
