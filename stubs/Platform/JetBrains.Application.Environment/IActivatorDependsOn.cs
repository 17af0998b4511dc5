// Stand-in for the platform's mark of a zone activator that is asked only once the zone is known; the stand-in's catalog
// asks each activator once its own zones are active.
namespace JetBrains.Application.Environment
{
  public interface IActivatorDependsOn<TZone>
  {
  }
}
