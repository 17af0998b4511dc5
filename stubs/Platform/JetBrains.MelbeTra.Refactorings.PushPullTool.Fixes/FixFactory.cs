// Stand-in for the refactoring engine's factory of the fixes its pull tool offers for a problem (the engine is not
// rebuilt; the solution's components are the factories).
namespace JetBrains.MelbeTra.Refactorings.PushPullTool.Fixes
{
  public abstract class FixFactory
  {
  }
}
