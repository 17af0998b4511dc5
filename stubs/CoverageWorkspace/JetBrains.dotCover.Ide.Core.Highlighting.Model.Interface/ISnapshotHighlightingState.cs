// Stand-in for the coverage tool's state of the highlighting of one snapshot's coverage in the editor.
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface
{
  public interface ISnapshotHighlightingState
  {
    IProperty<bool> HighlightingEnabled { get; }
  }
}
