/*
 * Holds one diff hunk: its kind, the removed and added lines, the unchanged context lines before
 * and after, and the old and new ranges. Properties are set only by the constructor, and the
 * arrays are stored as passed rather than copied.
 */
using JetBrains.Util;
using JetBrains.Util.Diff;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual
{
  public class TextDiffFragment
  {
    public DiffFragmentType FragmentType { get; private set; }
    public string[] OldLines { get; private set; }
    public string[] NewLines { get; private set; }
    public string[] LinesBefore { get; private set; }
    public string[] LinesAfter { get; private set; }
    public TextRange OldRange { get; private set; }
    public TextRange NewRange { get; private set; }

    public TextDiffFragment(DiffFragmentType fragmentType, string[] oldLines, string[] newLines, string[] linesBefore, string[] linesAfter, TextRange oldRange, TextRange newRange)
    {
      FragmentType = fragmentType;
      OldLines = oldLines;
      NewLines = newLines;
      LinesBefore = linesBefore;
      LinesAfter = linesAfter;
      OldRange = oldRange;
      NewRange = newRange;
    }
  }
}
