// Stand-in for WPF's key of a resource (PresentationFramework; test-only WPF under Mono): the type of the keys that the
// canvas's paintables and input modes name their templates by.
namespace System.Windows
{
  public abstract class ResourceKey
  {
  }
}
