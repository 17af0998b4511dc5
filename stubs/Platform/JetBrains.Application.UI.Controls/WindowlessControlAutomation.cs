// Stand-in for the platform's windowless control description: a piece of content that a popup shows, here a text (a
// block's lines, one under the other).
namespace JetBrains.Application.UI.Controls
{
  public class WindowlessControlAutomation : JetBrains.Application.UI.UIAutomation.IAutomation
  {
    private WindowlessControlAutomation(string text)
    {
      Text = text;
    }

    public string Text { get; }

    public static WindowlessControlAutomation Create(string text) => new WindowlessControlAutomation(text);

    public static WindowlessControlAutomation Create(JetBrains.UI.RichText.RichTextBlock block, JetBrains.UI.RichText.RenderParams renderParams) =>
      new WindowlessControlAutomation(block.Text);
  }
}
