// Stand-in for the refactoring engine's view model of an item of a list to choose from (the engine is not rebuilt): its
// text and whether it is chosen.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.Refactorings
{
  public class RdSelectionItem
  {
    public RdSelectionItem(string text, bool isSelected)
    {
      Text = text;
      IsSelected = new ViewableProperty<bool>(isSelected);
    }

    public string Text { get; }

    public IViewableProperty<bool> IsSelected { get; }

    public override string ToString() => Text;
  }
}
