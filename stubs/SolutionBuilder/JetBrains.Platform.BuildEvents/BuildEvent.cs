// Stand-in for the platform's event in a build's log: its kind, message and code, the project it came from, and where
// it points (1-based lines and columns, none when it points nowhere).
using System;

namespace JetBrains.Platform.BuildEvents
{
  [Serializable]
  public class BuildEvent
  {
    public BuildEvent(BuildEventKind kind, string message, string filePath = null, int? line = null, int? column = null,
      int? endLine = null, int? endColumn = null, string code = null)
    {
      Kind = kind;
      Message = message;
      FilePath = filePath;
      Line = line;
      Column = column;
      EndLine = endLine;
      EndColumn = endColumn;
      Code = code;
    }

    public BuildEventKind Kind { get; }

    public string Message { get; }

    public string Code { get; }

    public string FilePath { get; }

    public int? Line { get; }

    public int? Column { get; }

    public int? EndLine { get; }

    public int? EndColumn { get; }

    public string TargetFramework { get; set; }

    public string Subcategory { get; set; }

    /// <summary>The id of the event's project in its request; -1 for none.</summary>
    public int ProjectId { get; set; } = -1;
  }
}
