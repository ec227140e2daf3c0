/*
 * Lets a feature's stored state be reset through ClearState.
 */
namespace belviTor.Mobile.Shared.Features.Common.StateManagement;

public interface IStateService
{
    void ClearState();
}
