// Stand-in for the coverage workspace's range of a function's code in a source file.
namespace JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer
{
  public sealed class RangeData
  {
    public RangeData(string filePath, int line, int column, int endLine, int endColumn)
    {
      FilePath = filePath;
      Line = line;
      Column = column;
      EndLine = endLine;
      EndColumn = endColumn;
    }

    public string FilePath { get; }
    public int Line { get; }
    public int Column { get; }
    public int EndLine { get; }
    public int EndColumn { get; }
  }
}
