// Stand-in for the IDE's model of a refactoring's page (the IDE's UI, not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class BeRefactoringsPage : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
