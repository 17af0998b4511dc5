// Stand-in for the platform's presentation of a live tree node: its rich text and images.
using JetBrains.DataFlow;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class RichTextLiveTreeNodeViewModel
  {
    public IProperty<RichText> RichText { get; } = new Property<RichText>("RichTextLiveTreeNodeViewModel.RichText");
  }
}
