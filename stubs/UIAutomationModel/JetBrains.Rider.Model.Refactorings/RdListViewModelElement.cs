// Stand-in for the refactoring engine's view model of an element of a list of members (the engine is not rebuilt): its
// name, and whether the refactoring takes it, which the user toggles.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.Refactorings
{
  public class RdListViewModelElement
  {
    public RdListViewModelElement(string name, bool included)
    {
      Name = name;
      Included = new ViewableProperty<bool>(included);
    }

    public string Name { get; }

    public IViewableProperty<bool> Included { get; }

    public override string ToString() => Name;
  }
}
