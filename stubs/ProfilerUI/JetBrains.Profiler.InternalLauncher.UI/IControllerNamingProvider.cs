// Stand-in for the profiler's provider of the controller window's wording, by id.
namespace JetBrains.Profiler.InternalLauncher.UI
{
  public interface IControllerNamingProvider
  {
    string this[string id] { get; }
  }
}
