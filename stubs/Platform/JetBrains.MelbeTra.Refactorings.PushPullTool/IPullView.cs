// Stand-in for the refactoring engine's view of its pull tool (the engine is not rebuilt).
namespace JetBrains.MelbeTra.Refactorings.PushPullTool
{
  public interface IPullView
  {
  }
}
