// Stand-in for the IDE's model of a label of rich text (the IDE's UI, not rebuilt): its content.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeRichText : BeControl
  {
    public BeRichText(RichTextModel content)
    {
      Content = new ViewableProperty<RichTextModel>(content);
    }

    public IViewableProperty<RichTextModel> Content { get; }

    /// <summary>The text of the older model.</summary>
    public JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ModelRichText> Text { get; } =
      new JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ModelRichText>();

    /// <summary>The index of the shortcut character in the text; -1 for none.</summary>
    public JetBrains.Platform.RdFramework.Impl.RdProperty<int> ShortcutIndex { get; } =
      new JetBrains.Platform.RdFramework.Impl.RdProperty<int> {Value = -1};
  }
}
