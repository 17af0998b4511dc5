// Stand-in for the application shell's status bar, which the host hands in: its line of text.
namespace JetBrains.Application.StdApplicationUI.StatusBars
{
  public interface IStatusBar
  {
    void ClearText();

    /// <summary>Shows the text; an important one stands out.</summary>
    void SetText(string text, bool important);
  }
}
