// Stand-in for the platform's zone activator contract: an activator turns the zone on when it is enabled.
namespace JetBrains.Application.Environment
{
  public interface IActivate<TZone>
  {
    bool ActivatorEnabled();
  }
}
