// Stand-in for the platform's contract of a zone activator that the container creates with its components and asks
// whether to turn its zone on.
namespace JetBrains.Application.Environment
{
  public interface IActivateDynamic<TZone>
  {
    bool ActivatorEnabled();
  }
}
