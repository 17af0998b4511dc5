// Stand-in for the platform's WinForms label of rich text: the lines of its block, one under the other (drawn in the
// label's own font and colour here).
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.UI.RichText;

namespace JetBrains.UI.Controls
{
  public class RichTextLabel : Label
  {
    private RichTextBlock myRichTextBlock;

    public RichTextLabel(IUIApplication application)
    {
      RichTextBlock = new RichTextBlock();
    }

    /// <summary>The block shown; lines added to it show once it is set again or the label is refreshed.</summary>
    public RichTextBlock RichTextBlock
    {
      get => myRichTextBlock;
      set
      {
        myRichTextBlock = value;
        Text = value.Text;
      }
    }

    public override void Refresh()
    {
      Text = myRichTextBlock.Text;
      base.Refresh();
    }
  }
}
