/*
 * Lets the user enter a label printer's IP address and port, stores them in MAUI Preferences, and
 * checks the printer's status on a button press. OnInitialized loads the saved values into fields
 * that two inputs are bound to. If nothing is stored, the IP is empty and the port is 9100.
 * TestPrinterConnectivityAsync saves the current fields and points the print service at that
 * printer. It then asks for its status and turns the result into a localized message and an icon
 * name. While the check runs, isLoading disables the button and the captured SpinnerLoader is
 * shown.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Features.Common.Constants;
using belviTor.Mobile.Shared.Features.Common.Constants.Enums;
using belviTor.Mobile.Shared.Features.Printing;
using belviTor.Mobile.Shared.Layout;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Maui.Storage;
using System.Globalization;

namespace belviTor.Mobile.Shared.Pages
{
	[Route("/printer-settings")]
	public class PrinterSettings : ComponentBase
	{
		[Inject]
		public required IPrintService PrintService { get; set; }

		[Inject]
		public required IStringLocalizer<CommonRes> LocCommon { get; set; }

		[CascadingParameter]
		public required MainLayout MainLayout { get; set; }

		/// <summary>
		/// Filled by the onchange binder on the IP input. A null value from the input is stored as
		/// an empty string.
		/// </summary>
		string printerIp = string.Empty;
		/// <summary>
		/// OnInitialized overwrites this with the stored preference. The initializer value matches
		/// the default used for that read.
		/// </summary>
		int printerPort = Zebra.DEFAULT_ZPL_TCP_PORT;
		/// <summary>
		/// msg and statusIcon stay empty and null until the first test, so before then the status
		/// block renders only an empty heading.
		/// </summary>
		string msg = string.Empty;
		bool isLoading;
		string? statusIcon;

		/// <summary>
		/// Assigned by the reference capture in BuildRenderTree during rendering. The
		/// null-conditional calls cover the time before that capture.
		/// </summary>
		SpinnerLoader? loader;

		protected override void OnInitialized()
		{
			MainLayout.SetPageTitle(LocCommon[nameof(CommonRes.PrinterSettingsTitle)], true);

			printerIp = Preferences.Get("PrinterIp", string.Empty);
			printerPort = Preferences.Get("PrinterPort", Zebra.DEFAULT_ZPL_TCP_PORT);
			base.OnInitialized();
		}

		async Task TestPrinterConnectivityAsync()
		{
			// The button is bound to isLoading, so a second tap cannot start an overlapping check.
			isLoading = true;
			loader?.ShowLoader();

			// Saving comes before the status query, so the address being tested is also the one
			// kept if the check fails or the page is left.
			SavePreferences(printerIp, printerPort);
			PrintService.SetCurrentPrinter(printerIp, printerPort);

			var status = await PrintService.GetPrinterStatusAsync();
			msg = LocCommon[GetResourceMessage(status)];

			// Any status other than ReadyToPrint gets the error icon. For example, Paused shows
			// the Paused text with the error icon.
			if (status != ZebraPrinterStatus.ReadyToPrint)
			{
				statusIcon = "error";
			}
			else
			{
				statusIcon = "check";
			}

			loader?.HideLoader();
			isLoading = false;
			// Requests a render so the new message, the icon and the re-enabled button appear.
			StateHasChanged();
		}

		/// <summary>
		/// These keys must match the ones read in OnInitialized, or the saved values will not be
		/// restored.
		/// </summary>
		static void SavePreferences(string ip, int port)
		{
			Preferences.Set("PrinterIp", ip);
			Preferences.Set("PrinterPort", port);
		}

		/// <summary>
		/// Returns a resource key, not display text, and the caller looks that key up in LocCommon.
		/// Any status not listed falls back to UnknownError.
		/// </summary>
		static string GetResourceMessage(ZebraPrinterStatus status) => status switch
		{
			ZebraPrinterStatus.ConnectionError => nameof(CommonRes.ConnectionError),
			ZebraPrinterStatus.ReadyToPrint => nameof(CommonRes.ReadyToPrint),
			ZebraPrinterStatus.Paused => nameof(CommonRes.Paused),
			ZebraPrinterStatus.HeadOpen => nameof(CommonRes.HeadOpen),
			ZebraPrinterStatus.PaperOut => nameof(CommonRes.PaperOut),
			ZebraPrinterStatus.MacNotSupported => nameof(CommonRes.MacNotSupported),
			_ => nameof(CommonRes.UnknownError)
		};

		/// <summary>
		/// The sequence numbers are fixed per call site so the diff can match elements between
		/// renders. They must stay unique and stable when elements are added.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "printer-settings");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "form-group-container");

			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "form-group");
			builder.OpenElement(6, "label");
			builder.AddAttribute(7, "for", "printerIp");
			builder.AddContent(8, LocCommon[nameof(CommonRes.IP)]);
			builder.CloseElement();
			builder.OpenElement(9, "input");
			builder.AddAttribute(10, "type", "text");
			builder.AddAttribute(11, "id", "printerIp");
			builder.AddAttribute(12, "value", BindConverter.FormatValue(printerIp));
			builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, value => printerIp = value ?? string.Empty, printerIp));
			// Marks value as the attribute the onchange binder updates, which gives the same
			// two-way binding that @bind produces.
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(14, "div");
			builder.AddAttribute(15, "class", "form-group");
			builder.OpenElement(16, "label");
			builder.AddAttribute(17, "for", "printerPort");
			builder.AddContent(18, LocCommon[nameof(CommonRes.Port)]);
			builder.CloseElement();
			builder.OpenElement(19, "input");
			builder.AddAttribute(20, "type", "number");
			builder.AddAttribute(21, "id", "printerPort");
			builder.AddAttribute(22, "value", BindConverter.FormatValue(printerPort, CultureInfo.InvariantCulture));
			// Parses with invariant culture, matching the formatting on the line above, so the
			// number round-trips the same way on every device locale.
			builder.AddAttribute(23, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => printerPort = value, printerPort, CultureInfo.InvariantCulture));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();

			builder.OpenElement(24, "button");
			builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TestPrinterConnectivityAsync));
			builder.AddAttribute(26, "disabled", isLoading);
			builder.AddContent(27, LocCommon[nameof(CommonRes.SavePrinter)]);
			builder.CloseElement();

			builder.OpenElement(28, "div");
			builder.AddAttribute(29, "class", "status-message");
			// The icon span is rendered only after a test. Its text is a Material Icons ligature
			// name that the material-icons class draws as a glyph.
			if (statusIcon != null)
			{
				builder.OpenElement(30, "span");
				builder.AddAttribute(31, "class", "material-icons");
				builder.AddContent(32, statusIcon);
				builder.CloseElement();
			}
			builder.OpenElement(33, "h3");
			builder.AddContent(34, msg);
			builder.CloseElement();
			builder.CloseElement();

			// Its captured reference is what TestPrinterConnectivityAsync shows and hides.
			builder.OpenComponent<SpinnerLoader>(35);
			builder.AddComponentReferenceCapture(36, component => loader = (SpinnerLoader)component);
			builder.CloseComponent();

			builder.CloseElement();
		}
	}
}
