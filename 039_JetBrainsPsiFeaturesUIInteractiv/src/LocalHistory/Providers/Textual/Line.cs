/*
 * Mutable value that pairs one line of text with the range inside it that changed; both fields are
 * public.
 */
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Diff;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual
{
  public struct Line
  {
    public TextRange ChangedRange;
    public string Text;

    public Line(string text, TextRange changedRange)
    {
      Text = text;
      ChangedRange = changedRange;
    }
  }
}
