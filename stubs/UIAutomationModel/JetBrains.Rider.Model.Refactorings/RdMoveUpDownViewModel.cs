// Stand-in for the refactoring engine's view model of the pull members up and push members down refactorings' page (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdMoveUpDownViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
