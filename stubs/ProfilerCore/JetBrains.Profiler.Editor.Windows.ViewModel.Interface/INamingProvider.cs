// Stand-in for the profiler's provider of the configurator's wording, by id.
namespace JetBrains.Profiler.Editor.Windows.ViewModel.Interface
{
  public interface INamingProvider
  {
    string this[string id] { get; }
  }
}
