// Stand-in for the IDE's model of a label of text in parts styled by highlighting attributes (the IDE's UI, not
// rebuilt): the text and the index of its shortcut character.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeRichAttributedText : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public IViewableProperty<RichAttributedTextModel> Text { get; } = new ViewableProperty<RichAttributedTextModel>();

    public IOptProperty<int> ShortcutIndex { get; } = new OptProperty<int>();
  }
}
