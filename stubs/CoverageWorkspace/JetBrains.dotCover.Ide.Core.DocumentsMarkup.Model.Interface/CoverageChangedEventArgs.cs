// Stand-in for the coverage tool's news of a change of a document's coverage: of the range given, or of the whole
// document when none is.
using JetBrains.Util;

namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public sealed class CoverageChangedEventArgs
  {
    public static readonly CoverageChangedEventArgs Empty = new CoverageChangedEventArgs(null);

    public CoverageChangedEventArgs(TextRange? changedRange)
    {
      ChangedRange = changedRange;
    }

    public TextRange? ChangedRange { get; }
  }
}
