// Stand-in for the refactoring engine's view model of the members a refactoring moves (the engine is not rebuilt): the
// buttons that select the members the chosen ones depend on, and the public ones.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdMoveMembersViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public RdSignalViewModel SelectDependent { get; } = new RdSignalViewModel();

    public RdSignalViewModel SelectPublic { get; } = new RdSignalViewModel();
  }
}
