/*
 * Protocol states numbered in tens with gaps, each carrying display text in a Description
 * attribute. Draft is the default value.
 */
using System.ComponentModel;

namespace belviTor.Mobile.Shared.Features.Common.API.Enums;
public enum ProtocolStatus
{
    [Description("Roboczy")]
    Draft = 00,
    [Description("Zaakceptowany")]
    Accepted = 10,
    [Description("Skompletowany")]
    PickingFinished = 11,
    [Description("Zakończone")]
    Done = 20,
}
