// Stand-in for the refactoring engine's view model of the move type into a file refactoring's page (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdMoveIntoFileViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
