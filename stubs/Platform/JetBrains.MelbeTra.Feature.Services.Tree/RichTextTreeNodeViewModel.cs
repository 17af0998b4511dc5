// Stand-in for the platform's view model of a rich text tree row: its text, empty at first, and its images; a presenter
// presents the row's value into it.
using System.Collections.Generic;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.UI.Controls.Utils;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class RichTextTreeNodeViewModel : IRichTextTreeNodeViewModel, IPresentableItem
  {
    public IBindable<JetBrains.UI.RichText.RichText> RichText { get; } =
      new BindableProperty<JetBrains.UI.RichText.RichText>(JetBrains.UI.RichText.RichText.Empty);

    JetBrains.UI.RichText.RichText IPresentableItem.RichText
    {
      get => RichText.Value;
      set => RichText.Value = value;
    }

    public PresentableItemImageCollection Images { get; } = new PresentableItemImageCollection();
  }
}
