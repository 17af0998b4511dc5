/*
 * Immutable file position read by the breakpoint action; the file name may be null, and the column
 * defaults to 1.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext
{
  public class CodeCoords
  {
    [CanBeNull]
    public string DocumentFileName { get; }

    public int LineNumber { get; }

    public int ColumnNumber { get; }

    public CodeCoords([CanBeNull] string documentFileName, int lineNumber, int columnNumber = 1)
    {
      DocumentFileName = documentFileName;
      LineNumber = lineNumber;
      ColumnNumber = columnNumber;
    }
  }
}
