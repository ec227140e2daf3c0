/*
 * Shows the required Title beside a QR icon as a scan heading.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Components.Common.Controls;
public partial class ScanHeaderPanel : ComponentBase
{
    [Parameter]
    public required string Title { get; set; }
}
