// Stand-in for the platform's service that tells which actions of the action bars are available.
namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public interface IActionsAvailabilityService
  {
  }
}
