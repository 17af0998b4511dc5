// Stand-in for the refactoring engine's view model of a member in a list of members (the engine is not rebuilt): an
// element whose dependencies are shown while it is selected; a member without dependencies has no such flag.
using JetBrains.Collections.Viewable;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.MelbeTra.Refactorings.Common.ViewModels
{
  public class MemberInfoViewElement : RdListViewModelElement
  {
    public MemberInfoViewElement(string name, bool included, bool hasDependencies) : base(name, included)
    {
      ShowDependencies = hasDependencies ? new ViewableProperty<bool>(false) : null;
    }

    public IViewableProperty<bool> ShowDependencies { get; }
  }
}
