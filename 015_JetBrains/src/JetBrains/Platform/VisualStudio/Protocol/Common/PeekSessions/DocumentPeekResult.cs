/*
 * Immutable description of a peeked document location: display info, a file path, a start and end
 * position, and a separate ID position, each given as a line and index pair.
 */
using JetBrains.Annotations;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.PeekSessions
{
  public sealed class DocumentPeekResult
  {
    [NotNull] public PeekResultDisplayInfo DisplayInfo { get; }
    [NotNull] public string FilePath { get; }
    public int StartLine { get; }
    public int StartIndex { get; }
    public int EndLine { get; }
    public int EndIndex { get; }
    public int IDLine { get; }
    public int IDIndex { get; }

    /// <summary>
    /// Values are stored exactly as given. Nothing checks that the start comes before the end or
    /// that the numbers are non-negative.
    /// </summary>
    public DocumentPeekResult([NotNull] PeekResultDisplayInfo displayInfo, [NotNull] string filePath, int startLine, int startIndex, int endLine,
      int endIndex, int idLine, int idIndex)
    {
      DisplayInfo = displayInfo;
      FilePath = filePath;
      StartLine = startLine;
      StartIndex = startIndex;
      EndLine = endLine;
      EndIndex = endIndex;
      IDLine = idLine;
      IDIndex = idIndex;
    }
  }
}
