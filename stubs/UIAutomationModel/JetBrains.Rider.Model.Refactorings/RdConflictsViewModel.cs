// Stand-in for the refactoring engine's view model of the conflicts a refactoring found (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdConflictsViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
