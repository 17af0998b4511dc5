// Stand-in for the language engine's caches of the code model (an engine, not rebuilt): brought up to date on demand.
namespace JetBrains.MelbeTra.Psi.Caches
{
  public interface IPsiCaches
  {
    void Update();
  }
}
