/*
 * Settings holder whose SearchColumns set starts empty and rejects duplicate names.
 */
namespace belviTor.Mobile.Shared.Components.Common.DynamicTable.Settings;

public class DynamicTableSettings
{
    public HashSet<string> SearchColumns { get; init; } = [];
}
