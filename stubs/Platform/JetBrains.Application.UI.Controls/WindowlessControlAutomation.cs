// Stand-in for the platform's windowless control description: a piece of content that a popup shows, here a text.
namespace JetBrains.Application.UI.Controls
{
  public class WindowlessControlAutomation
  {
    private WindowlessControlAutomation(string text)
    {
      Text = text;
    }

    public string Text { get; }

    public static WindowlessControlAutomation Create(string text) => new WindowlessControlAutomation(text);
  }
}
