/*
 * Lists the protocols with Accepted status as cards, and tapping a card opens that protocol's task
 * page. Initialization only sets the title, hides any tooltip and reads the user. Loading waits
 * for the first OnAfterRenderAsync, so the MainLoader reference is already captured when
 * LoadProtocolsAsync shows it. The floating refresh button calls the same method. Each card
 * navigates to /protocol-tasks/{id} using its protocol's Id.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Controls;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Protocols.Services;
using belviTor.Mobile.Shared.Layout;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Security.Claims;

namespace belviTor.Mobile.Shared.Pages
{
	[Authorize]
	[Route("/protocols")]
	public sealed class ProtocolList : ComponentBase
	{
		/// <summary>
		/// Starts empty, so the first render shows no cards. A successful load replaces it
		/// completely, and a failed load leaves it unchanged.
		/// </summary>
		private List<ProtocolDto> _protocols = [];
		private ClaimsPrincipal? _currentUser;
		private MainLoader? _mainLoader;

		[Inject]
		public required AuthenticationStateProvider AuthStateProvider { get; set; }

		[Inject]
		public required IStringLocalizer<CommonRes> LocalizerCommon { get; set; }

		[Inject]
		public required IToastService ToastService { get; set; }

		[Inject]
		public required NavigationManager NavigationManager { get; set; }

		[Inject]
		public required IProtocolHttpService ProtocolHttpService { get; set; }

		[CascadingParameter]
		public required MainLayout MainLayout { get; set; }

		protected override async Task OnInitializedAsync()
		{
			MainLayout.SetPageTitle(LocalizerCommon[nameof(CommonRes.PageTitle_ProtocolList)], true);
			MainLayout.TooltipManager?.Tooltip.HideTooltip();

			var authState = await AuthStateProvider.GetAuthenticationStateAsync();
			_currentUser = authState?.User;

			await base.OnInitializedAsync();
		}

		private async Task LoadProtocolsAsync()
		{
			_mainLoader?.ShowLoader();

			// Always requests only Accepted protocols, whether called from the first render or
			// from the refresh button.
			var result = await ProtocolHttpService.GetProtocolsAsync(new GetProtocolsRequest(ProtocolStatus.Accepted));

			if (result.IsSuccess)
			{
				_protocols = result.Value.ToList();
				// The explicit render is needed because the first load runs from
				// OnAfterRenderAsync, which does not re-render on its own afterwards.
				StateHasChanged();
			}
			else
			{
				// Falls back to the generic API error text when the service gives no message. The
				// list already shown stays on screen.
				ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[nameof(CommonRes.Error_GenericApiMessage)]);
			}

			_mainLoader?.HideLoader();
		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			// Loads only once automatically; later loads come from the refresh button.
			if (firstRender)
			{
				await LoadProtocolsAsync();
			}
		}

		// --- Nawigacja ---
		private void Navigate(int protocolId)
		{
			NavigationManager.NavigateTo($"/protocol-tasks/{protocolId}");
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MainLoader>(0);
			builder.AddComponentReferenceCapture(1, component => _mainLoader = (MainLoader)component);
			builder.CloseComponent();

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "protocol-list");
			// Sequence numbers 4 to 9 repeat for each protocol, which is allowed inside a loop.
			// Without a key, cards are matched by their position.
			foreach (var protocol in _protocols)
			{
				builder.OpenElement(4, "div");
				builder.AddAttribute(5, "class", "protocol-card");
				// A foreach variable is new on each iteration, so each card's lambda navigates to
				// its own protocol's Id rather than the last one.
				builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Navigate(protocol.Id)));
				builder.OpenElement(7, "p");
				builder.AddAttribute(8, "class", "protocol-name");
				builder.AddContent(9, protocol.Identifier);
				builder.CloseElement();
				builder.CloseElement();
			}
			builder.CloseElement();

			builder.OpenComponent<FloatingButton>(10);
			builder.AddComponentParameter(11, "IconName", "refresh");
			// Refresh reuses LoadProtocolsAsync, so it shows the loader too and keeps the old list
			// if the request fails.
			builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, LoadProtocolsAsync));
			builder.CloseComponent();
		}
	}
}
