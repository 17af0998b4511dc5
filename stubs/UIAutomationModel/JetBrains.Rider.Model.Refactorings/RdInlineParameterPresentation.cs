// Stand-in for the refactoring engine's view model of the inline parameter refactoring's page (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdInlineParameterPresentation : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
