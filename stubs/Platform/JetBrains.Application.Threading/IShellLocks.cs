// Stand-in for the platform's shell locks: the rules of which thread may read the shared model.
namespace JetBrains.Application.Threading
{
  public interface IShellLocks
  {
    /// <summary>Throws when the calling thread may not read.</summary>
    void AssertReadAccessAllowed();
  }
}
