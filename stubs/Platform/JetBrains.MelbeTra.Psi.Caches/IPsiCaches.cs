// Stand-in for the language engine's caches of the code model (an engine, not rebuilt): brought up to date on demand, or
// waited for.
namespace JetBrains.MelbeTra.Psi.Caches
{
  public interface IPsiCaches
  {
    void Update();

    /// <summary>Waits, telling the user why, until the caches are ready; false when the wait was cancelled.</summary>
    bool WaitForCaches(string reason);
  }
}
