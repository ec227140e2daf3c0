/*
 * Kinds of storage unit, where an unset value reads as Packaging.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Enums;
public enum StorageUnitType
{
    Packaging = 0,
    Transport = 1,
    HoldingPlace = 2,
}
