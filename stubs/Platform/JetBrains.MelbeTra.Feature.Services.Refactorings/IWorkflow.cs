// Stand-in for the refactoring engine's workflow of an action group (the engine is not rebuilt): its title.
namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public interface IWorkflow<TActionGroup>
  {
    string Title { get; }
  }
}
