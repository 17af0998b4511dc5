// Stand-in for the platform's view model of a rich text tree row: its text.
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public interface IRichTextTreeNodeViewModel
  {
    IBindable<RichText> RichText { get; }
  }
}
